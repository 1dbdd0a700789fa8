/*
 * Fills one world boss list entry from WorldBossData, using the first team member of its wave for
 * the name and avatar, and shows one status marker.
 */
using UnityEngine;

public class WorldBossEvent : MonoBehaviour 
{
	// MUST-HAVE MEMBER VARIABLES
	public UILabel label_eventType;
	public UISprite sprite_henchAvatar;
	
	public UnityEngine.GameObject CompeleteObj;
	public UnityEngine.GameObject NewObj;
	public UnityEngine.GameObject FailedObj;

	public string ID;
	
	public void setInfo( WorldBossData _data )
	{
		this.ID = _data.ID;
		this.label_eventType.text = _data.Wave.TeamMember[0].Name;
		this.sprite_henchAvatar.atlas = AssetBundleManager.Singleton.GetUIAtlas( _data.Wave.TeamMember[0].GetThumbnailID() );
		this.sprite_henchAvatar.spriteName = _data.Wave.TeamMember[0].GetThumbnailID();

		// New takes priority over finished. A finished boss shows complete if the player cleared
		// it, and failed otherwise. Markers are only turned on here, and setRead hides the new
		// one.
		if( _data.IsNew == true )
		{
			UIWindow.ShowParentObject( this.NewObj, true );
		} 
		else if( _data.IsFinished == true )
		{
			if( _data.IsClearedByPlayer == true )
			{
				UIWindow.ShowParentObject( this.CompeleteObj, true );
			}
			else
				UIWindow.ShowParentObject( this.FailedObj, true );
		}
	}

	public void setRead()
	{
		UIWindow.ShowParentObject( NewObj, false );
	}
}
