/*
 * Fills one arena ranking row from a FriendData record and keeps that record so the row's owner
 * can read it back through CurRankderData. The getter returns null until SetInfo has stored a
 * record.
 */
using UnityEngine;

public class SlotArenaRankerInfo : MonoBehaviour
{
	public UILabel LabelRank;
	public UILabel LabelRankerName;
	public UILabel LabelPvPTitle;
	public UILabel LabelPowerRating;
	public UILabel LabelChallengePoint;
	public UISprite sprite_avatar;
	public UILabel label_level;
	public UILabel label_rank;
	
	void Start()
	{
	}

	public FriendData CurRankderData
	{
		get
		{
			return myRankderData;
		}
	}
	
	/// <summary>
	/// Null input only logs an error and leaves the row and any earlier record unchanged. The first
	/// entry of HenchList supplies the avatar, so it must hold at least one hench. The rank
	/// argument goes to label_rank, apart from the record's own PVPRanking shown in LabelRank.
	/// </summary>
	public void SetInfo( FriendData rankderData, int rank )
	{
		if( rankderData == null )
		{
			ZENTATROLogger.Log("Passed FriendData is null or incorrect", ZENTATROLogger.LEVEL.ERROR);
			return;
		}
		
		myRankderData = rankderData;

		LabelRank.text = myRankderData.PVPRanking.ToString();
		LabelRankerName.text = myRankderData.Name;
		LabelPvPTitle.text = myRankderData.PVPTitle;
		LabelPowerRating.text = myRankderData.PowerRate.ToString();
		LabelChallengePoint.text = myRankderData.WeeklyChallengePoint.ToString();
		sprite_avatar.atlas = AssetBundleManager.Singleton.GetUIAtlas( HenchUserData.GetThumbnailID( rankderData.HenchList[0].HenchID) );
		sprite_avatar.spriteName = string.Format( "icon_{0}", rankderData.HenchList[0].HenchID );
		label_level.text = rankderData.PVPLevel.ToString();

		label_rank.text = rank.ToString();
	}
	
	
	
	// MUST-HAVE MEMBER VARIABLES
	private FriendData myRankderData = null;
}
