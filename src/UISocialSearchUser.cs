/*
 * Fills a user search result row with level, name and an avatar taken from the user's first hench
 * thumbnail.
 */
using UnityEngine;

public class UISocialSearchUser : MonoBehaviour 
{
	public UILabel labelLevel;
	public UILabel labelUserName;
	public UISprite spriteAvatar;
	public GameObject objInviteBtn;

	public string ID;

	public void setItem(FriendData searchedUser)
	{
		ID = searchedUser.ID;
		labelLevel.text = searchedUser.Level.ToString();
		labelUserName.text = searchedUser.Name;
		// Index 0 requires a non-empty HenchList.
		spriteAvatar.atlas = AssetBundleManager.Singleton.GetUIAtlas(searchedUser.HenchList[0].GetThumbnailID());
		spriteAvatar.spriteName = searchedUser.HenchList[0].GetThumbnailID();
	}
}
