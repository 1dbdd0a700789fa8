/*
 * Fills a friend list row from friend data, or from mail by looking up the sending friend. It
 * shows name, guild, level, time since last play, the first hench avatar and a platform icon. The
 * send-stamina button is hidden when giving is not allowed, or after SendItem.
 */
using UnityEngine;

public class UISocialSlotFriend : MonoBehaviour 
{
	public UILabel labelUserName;
	public UILabel labelGuildName;
	public UILabel labelLevel;
	public UILabel labelLastLogged;
	public UISprite spriteAvatar;
	public UISprite spriteFacebook;
	public GameObject objSendStamina;
	public GameObject objFavFriend;

	public string ID;

	public void setItem(FriendData _friendData)
	{
		// A null friend leaves the row as it was.
		if (_friendData == null)
			return;
	
		// A sprite named 0000 is set on the other side.
		ID = _friendData.ID;


		objFavFriend.GetComponent<UIToggle>().value = _friendData.IsFavorite;

		//Send Stamina button On/OFF
		if (!_friendData.IsOkToGiveStamina)
			objSendStamina.SetActive(false);
			
		//Set Data
		labelUserName.text = _friendData.Name;
		labelGuildName.text = _friendData.Guild;
		labelLevel.text = _friendData.Level.ToString();

		// Elapsed time since last play: a server time of 1000 minus a last played time of 400
		// gives 600, which goes to the label formatter.
		long _lastPlayed = SystemConfig.GetCurServerTime() - _friendData.LastPlayedTime;	
		
		labelLastLogged.text = TimeConverter.TimeConverterFromSecond(TimeConverter.FOROPEN.LABEL_XX_YYY_AGO, _lastPlayed);
		
		// The atlas and the sprite name are both derived from the first hench's ID, so HenchList
		// must not be empty.
		spriteAvatar.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID(_friendData.HenchList[0].HenchID));
		spriteAvatar.spriteName = "icon_" + _friendData.HenchList[0].HenchID;

		//Facebook
		if (_friendData.ServicePlatformKind == JaltaTo.ServicePlatform.NONE)
		{
			spriteFacebook.enabled = false;
		}
		else if (_friendData.ServicePlatformKind == JaltaTo.ServicePlatform.FACEBOOK)
		{
			spriteFacebook.spriteName = "icon_facebook";
		}

	}

	public void setItem(MailData _mailData)
	{
		FriendData findFriend = FriendDataTable.Singleton.FindFriend(_mailData.FriendID);

		
		setItem(findFriend);
		

	}

	public void SendItem()
	{
		objSendStamina.SetActive(false);
	}
}
