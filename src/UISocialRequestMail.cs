/*
 * Fills a request mail row with its ID, a new marker if unread, and the sender: the friend name
 * for friend requests or the guild for guild invites.
 */
using UnityEngine;

public class UISocialRequestMail : MonoBehaviour {

	public UILabel labelUserName;
	public UILabel labelRequestTitle;

	public GameObject objNew;

	public string ID =string.Empty;

	public void setInfo(MailData _data)
	{
		ID = _data.ID;
		//Check if new
		if (_data.IsNew)
		{
			UIWindow.ShowParentObject(objNew,true);
		}	

		if (_data.Type == MailData.MailType.REQUEST_FRIEND)
		{
			labelUserName.text = _data.FriendName;
		}
		else if (_data.Type == MailData.MailType.REQUEST_GUILD)
		{
			labelUserName.text = _data.InvitedGuild;
		}
		
		// Mail types other than friend and guild requests leave the name label as it was.
		labelRequestTitle.text = "invites you!";
	}

	public void ReadMail()
	{
		if (objNew.activeSelf)UIWindow.ShowParentObject(objNew,false);
	}
}
