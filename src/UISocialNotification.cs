/*
 * Fills a notification row: it keeps the notification ID, shows the new marker for unread ones and
 * titles the row with the name of the notification type.
 */
using UnityEngine;

public class UISocialNotification : MonoBehaviour
{
	public UILabel labelNotificationTitle;
	public UISprite spriteNotificationItem;
	public GameObject objNew;

	public string ID =string.Empty;

	public void setInfo(NotificationData _data)
	{
		ID = _data.ID;
		//Check if new
		if (_data.IsNew)
		{
			UIWindow.ShowParentObject(objNew,true);
		}	

		labelNotificationTitle.text = _data.Type.ToString();
	}

	public void ReadMail()
	{
		if (objNew.activeSelf) UIWindow.ShowParentObject(objNew,false);
	}

}
