/*
 * Fills one friend list row from a FriendData record and keeps the record for CurFriendData.
 * SetCheck lets the owner toggle a check mark. The kind passed to SetInfo decides whether the
 * reward info object shows: user friends show it and random friends hide it.
 */
using UnityEngine;

public class SlotFriendInfo : MonoBehaviour
{
	public UILabel LabelFriendName;
	public UILabel LabelFriendLevel;
	public UISprite SpriteFriendHench;
	public UISprite SpriteFavorite;
    public UnityEngine.GameObject RewardInfo;

    void Start()
	{	
	}

    public enum KINDFRIEND
    {
        USERFRIEND = 0,
        RANDOMFRIEND
    }

	public FriendData CurFriendData
	{
		get
		{
			return myFriendData;
		}
	}
	
	/// <summary>
	/// Null input only logs a warning and keeps any earlier record. The avatar atlas and sprite
	/// name both come from the first hench's thumbnail ID, so HenchList needs at least one entry.
	/// </summary>
	public void SetInfo( FriendData friendData, KINDFRIEND kind )
	{
		if( friendData == null )
		{
			ZENTATROLogger.Log("Passed FriendData is null", ZENTATROLogger.LEVEL.WARNING );
			return;
		}
		
		myFriendData = friendData;

		LabelFriendName.text = myFriendData.Name;
		LabelFriendLevel.text = myFriendData.Level.ToString();
		SpriteFavorite.enabled = myFriendData.IsFavorite;
        if (kind == KINDFRIEND.USERFRIEND)		
        {
            UIWindow.ShowParentObject(this.RewardInfo, true);
        }
        if (kind == KINDFRIEND.RANDOMFRIEND)
        {
            UIWindow.ShowParentObject(this.RewardInfo, false);
        }
        SpriteFriendHench.atlas = AssetBundleManager.Singleton.GetUIAtlas( friendData.HenchList[0].GetThumbnailID() );
		SpriteFriendHench.spriteName = friendData.HenchList[0].GetThumbnailID();
    }

	// Add check icon
    public UISprite sprite_backCheck;


    public void SetCheck( bool isOn )
    {
        UIWindow.ShowParentObject(sprite_backCheck.gameObject, isOn);
    }

	
	// MUST-HAVE MEMBER VARIABLES
	private	FriendData myFriendData = null;
}
