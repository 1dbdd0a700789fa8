/*
 * Pause menu for a running puzzle. Each opening fills up to three rune panels from the player's
 * team and asks AdManager for the pause popup. Resume tells TurnManager to resume and closes the
 * window. Quit is refused with a notice during the tutorial; otherwise it restores time scale,
 * reports a PVE loss to analytics, quits through TurnManager and closes this window and an open
 * UITeamChange. Escape acts as Resume unless the tutorial dialog is open.
 */
using UnityEngine;

public class UIPause : UIWindow
{	
	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	#region exposed inspector variable 
	 public GameObject powerRune1;
	 public GameObject powerRune2;
	 public GameObject powerRune3;
	 #endregion

    #region Public methods
    public override void Start()
    {
        base.Start();
        Init();
		
    }

    private void OnDestroy()
    {

    }
	

	public override void Update()
	{
        base.Update();

		//Android back button function, click the resume button.
		if( Input.GetKeyDown(KeyCode.Escape) && !UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened)
		{
			OnButtonClick(GetUIButton("button_Resume"));
			return;
		}
	}



	//Initialize the class
	private void Init(){
		if(myWindow == null) 
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if(myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);		
		}
    }
    

		
		private void UpdateValues( bool _isOpening )
		{			
			if( _isOpening )
			{
				SetInfo();
				AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.PAUSE_MENU);
			}
		}

		/// <summary>
		/// Reads team slots 0 to 2, so Member must have at least three entries. Each slot fills the
		/// controls suffixed 1, 2 or 3 and shows its panel, or hides the panel when the slot is
		/// null. Returns early, touching nothing, when there is no player team.
		/// </summary>
		public void SetInfo()
		{
			HenchTeamData henchTeamData = TurnManager.Singleton.PlayerHenchTeam;
			if(henchTeamData==null)return;
			// Naming Convention
			// Sprite_bombIcon Label_runeTitle Label_runeDesc Sprite_runeTypeIcon Label_runeCount
			if(henchTeamData.Member[0]!=null)
			{
				HenchUserData henchData =  henchTeamData.Member[0];
				ShowParentObject(powerRune1,true);
				// The bomb atlas is assigned first, then the sprite name taken from the hench's
				// bomb data.
				GetUISprite("Sprite_bombIcon1").atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
				GetUISprite("Sprite_bombIcon1").spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(henchData));
				GetUILabel("Label_runeTitle1").text =henchData.BombKind.ToString();

				GetUILabel("Label_runeDesc1").text = henchData.BombLevel.ToString(); 
				GetUISprite("Sprite_runeTypeIcon1").spriteName = PuzzleEffectManager.getRuneSpriteName(henchData.RaceToRuneType);
				GetUILabel("Label_runeCount1").text = henchData.BombCondition.ToString();

			}else
			{
				ShowParentObject(powerRune1,false);
			}
			
			if(henchTeamData.Member[1]!=null)
			{
				HenchUserData henchData =  henchTeamData.Member[1];
				ShowParentObject(powerRune2,true);
				GetUISprite("Sprite_bombIcon2").atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
				GetUISprite("Sprite_bombIcon2").spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(henchData));
				GetUILabel("Label_runeTitle2").text =henchData.BombKind.ToString();
				GetUILabel("Label_runeDesc2").text = henchData.BombLevel.ToString();
				GetUISprite("Sprite_runeTypeIcon2").spriteName = PuzzleEffectManager.getRuneSpriteName(henchData.RaceToRuneType);
				GetUILabel("Label_runeCount2").text = henchData.BombCondition.ToString();
				
			}else
			{
				ShowParentObject(powerRune2,false);
			}
			
			if(henchTeamData.Member[2]!=null)
			{
				HenchUserData henchData =  henchTeamData.Member[2];
				ShowParentObject(powerRune3,true);
				GetUISprite("Sprite_bombIcon3").atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
				GetUISprite("Sprite_bombIcon3").spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(henchData));
				GetUILabel("Label_runeTitle3").text =henchData.BombKind.ToString();
				GetUILabel("Label_runeDesc3").text = henchData.BombLevel.ToString();
				GetUISprite("Sprite_runeTypeIcon3").spriteName = PuzzleEffectManager.getRuneSpriteName(henchData.RaceToRuneType);
				GetUILabel("Label_runeCount3").text = henchData.BombCondition.ToString();
				
			}else
			{
				ShowParentObject(powerRune3,false);
			}
			
		}
		
		private void OnButtonClick( UIButton _button )
		{

			// In the tutorial, PuzzleTutorialManager can veto any click by returning false.
			if( TurnManager.Singleton.IsTutorial && !PuzzleTutorialManager.Singleton.OnButtonClick( this, _button )) return;

			if( _button == GetUIButton( "button_Quit" ))
			{
				
				if( TurnManager.Singleton.IsTutorial )
				{
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("27_DESCRIPTION", "MESSAGEBOX"), 
					                               null, 
					                               LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				}else{					
					// Time scale is set back to 1 before the game quits.
					Time.timeScale = 1;

					if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
					{
						// Builds the team string from the current team: member 0's ID, then "_"
						// and member 1's ID. IDs A and B give "A_B". If only member 1 exists, null
						// plus "_B" gives "_B".
						string henchTeam = null;
						if(HenchTeamDataTable.Singleton!=null){
							if(  HenchTeamDataTable.Singleton.CurTeamData.GetMember( 0 ) !=null )
							{
								henchTeam  = (HenchTeamDataTable.Singleton.CurTeamData.GetMember( 0 ).HenchID);
							}
							if(  HenchTeamDataTable.Singleton.CurTeamData.GetMember( 1 ) !=null )
							{
								henchTeam+= string.Format("_{0}",(HenchTeamDataTable.Singleton.CurTeamData.GetMember( 1 ).HenchID));
							}
						}

						// Quitting a PVE stage is reported as "Stage_Clear" with result "Lost",
						// along with the subzone, avatar sprite, team string and skills used.
						AnalyticsManager.Singleton.TrackEventForReliance("Stage_Clear",new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID,UIOptions.AVATAR_SPRITENAME,henchTeam,"Lost",TurnManager.Singleton.PuzzleManager.PuzzleEncount.TotalUsedSkill.ToString(),"Bonus_Goal_NC"});
					}

					TurnManager.Singleton.QuitGame();
					if(UIWindow.GetUIWindowWithName("UITeamChange").IsOpened)
					{ UIWindow.GetUIWindowWithName("UITeamChange").Close();}
					myWindow.Close();
				}
				
			}else if( _button == GetUIButton( "button_Resume" ))
			{
				// Resumes through TurnManager before closing the window.
				TurnManager.Singleton.ResumGame();
				myWindow.Close();
			}
		}
		#endregion
}
