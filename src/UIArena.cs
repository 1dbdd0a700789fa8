/*
 * Runs the arena screen. Opening the window fills in the player's PVP stats and team slots, picks
 * a random opponent and hands both teams to arenaHenchView; closing it clears both list grids and
 * despawns the hench view. Button and checkbox clicks arrive through the delegates that Init
 * registers. They swap opponents, start a duel, or switch between friend ranking, world ranking
 * and reward lists, and each list is rebuilt by a coroutine. Network replies come back through the
 * NetworkCaller methods. myIsWaitingNetwork is set before each request and cleared on a stamina
 * purchase success or any failure; while it is set, input is ignored.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Implements JaltaTo.NetworkCaller so the window can pass itself to ClientNetwork requests and
/// receive their results in OnSuccessfulCall and OnFailedCall.
/// </summary>
public class UIArena :  UIWindow,JaltaTo.NetworkCaller
{
		#region Define

		public UIGrid gridFriendList;
		public UIGrid gridRewardList;
		public GameObject prefabRewardSlot;
		public GameObject objFriendList;
		public GameObject objRewardList;
        public GameObject prefabFriendRankInfoSlot;
		/// <summary>
		/// Cleared on each opening in UpdateValues; nothing in this class sets it to true.
		/// </summary>
		public bool ToReInit = false;
		
		#endregion

		#region Field
		
		private UIWindow myWindow;
		private UICompRegister myUIRegiter;
		private UserData myPlayerData;
		/// <summary>
		/// The currently shown opponent, chosen by setOppoenentData. START_PVP,
		/// TurnManager.SetForPVP and the missing-user handling all read it.
		/// </summary>
		private FriendData myOpponenetData;
		/// <summary>
		/// The opponent's HenchTeam, copied when an opponent is picked and handed to arenaHenchView
		/// on opening and on swap.
		/// </summary>
		private HenchTeamData myOpponentTeamData;
		/// <summary>
		/// The player's PVPTeamData, set in setUserStatsAndSkillData, which must run before
		/// arenaHenchView.setTeam.
		/// </summary>
		private HenchTeamData myTeamData;
		public GameObject RankingObj;
		public GameObject StatesObj;
		public GameObject SwapObj;

		/// <summary>
		/// Captured in Init so each list rebuild can put the grid back at its starting local
		/// position.
		/// </summary>
		private Vector3 originalFriendGridPos;
		private Vector3 originalRewardGridPos;

		/// <summary>
		/// True while the ranking panel is shown. The back button then closes only that panel
		/// instead of leaving the arena.
		/// </summary>
		private bool myIsViewRanking = false;

		public bool IsViewRanking {
			get {
				return myIsViewRanking;
			}
		}

		public UIArenaHenchView arenaHenchView;
		public GameObject RankEmpty;

		/// <summary>
		/// Set just before a purchase or duel request. The window ignores Escape, buttons and
		/// checkboxes until a reply clears it.
		/// </summary>
		private bool myIsWaitingNetwork;
		
		#endregion

		public override void Start ()
		{
				base.Start ();
				// Init runs after base.Start so the window's own setup is done before callbacks
				// are hooked to it.
				Init ();
		}
	
		public override void Update ()
		{				
				base.Update ();	
				
				// While a request is pending, the back key is ignored so it cannot close the
				// window mid-request.
				if (myIsWaitingNetwork) {
						return;
				}
				
				// Escape only acts when navigation is closed and the HUD allows the back key. It
				// is routed through OnButtonClick with the HUD's back button, so it behaves
				// exactly like pressing that button, including the ranking-panel case.
				if (Input.GetKeyDown (KeyCode.Escape) && UINavigation.Singleton.IsOpened == false && UIHUD.GetUI_HUDMain ().IsOkToAndroidPushBackButton == true) {
						if (MainTutorialManager.IsOkToUseAndroidBackButton == true) {
                                OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
								
						} else {
								// During tutorial steps that forbid the back key, a notice is
								// shown instead of going back.
								UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get ("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("0_OK", "MESSAGEBOX"));
						}
				}
		}
	
		private void Init ()
		{
				// The null guards mean the window and register hookups happen only once. The grid
				// positions below are recorded on every call.
				if (myWindow == null) {					
						myWindow = this;	
						// Registering UpdateValues here makes window opening and closing drive the
						// setup and teardown of the arena contents.
						myWindow.OnWindowChange = UpdateValues;	
						myWindow.EnableCleanupUIComps = true;				
				}
			
				if (myUIRegiter == null) {
						// All button and checkbox clicks under this object are routed to
						// OnButtonClick and OnCheckboxClick through this register.
						myUIRegiter = UICompRegister.GetUICompRegisterForLayer (gameObject);
						myUIRegiter.SetOnButtonClickDelegate (OnButtonClick);	
						myUIRegiter.SetOnCheckboxClickDelegate (OnCheckboxClick);
				}
		
				originalFriendGridPos = gridFriendList.transform.localPosition;
				originalRewardGridPos = gridRewardList.transform.localPosition;		
		}

		public static UIArena GetUI_Arena ()
		{
				// Returns null when no window named UIArena exists or it lacks this component.
				GameObject tmpObj = UIWindow.GetWindowGameObjectWithName ("UIArena");
				if (tmpObj != null) {
						return tmpObj.GetComponent<UIArena> ();
				}
				return null;
		}
	
		public UIWindow GetUIWindow ()
		{
				return myWindow;
		}


       /// <summary>
       /// Maps a friend kind to a sorted list. NORMAL gives friends sorted for PVP rank, and
       /// WORLDRANKING gives world rankers sorted by rank. Every other kind, and a missing
       /// FriendDataTable, yields null, which GenerateRankList treats as nothing to build and
       /// SearchRankInFriend shows as a dash.
       /// </summary>
       private List<FriendData> getFriendDataListForRank(FriendData.FriendKind _type)
        {
            if (FriendDataTable.Singleton == null)
            {
                return null;
            }

            List<FriendData> tmpList = null;
            switch (_type)
            {
                case FriendData.FriendKind.NORMAL:
                    tmpList = FriendDataTable.Singleton.GetFriendList(FriendDataTable.SortFor.PVP_RANK, false);
                    break;
                
                case FriendData.FriendKind.MAXRANK:
                    break;
                
                case FriendData.FriendKind.RANKED:
                    break;
                
                case FriendData.FriendKind.SPECIAL:
                    break;
                
                case FriendData.FriendKind.WORLDRANKING:
                    tmpList = FriendDataTable.Singleton.GetWorldRankerList(FriendDataTable.SortFor.RANK, true);

                    break;

                default:
                    break;
            }

            return tmpList;
        }
		
		private void UpdateValues (bool isOpening)
		{
				// The order matters when opening. setUserStatsAndSkillData sets myTeamData and
				// setOppoenentData sets myOpponentTeamData before both are passed to setTeam. The
				// checkboxes are reset so the stats and challenger panels start unchecked on every
				// opening.
				if (isOpening) {
						//	초기화
						GetUICheckbox ("checkbox_Stats").value = false;
						GetUICheckbox ("checkbox_Challenger").value = false;
						setUserStatsAndSkillData ();	
						setOppoenentData ();	
						arenaHenchView.setTeam (myTeamData, myOpponentTeamData);
						
						if (ToReInit == true) {
								ToReInit = false;
						}
						
						UIHUD.GetUI_HUDMain ().IsPVPMode = true;
				} else {
						// Closing removes the generated ranking and reward entries so a later
						// opening starts from empty grids, and despawns the 3D team view.
						RemoveAndCleanupUIComp (gridFriendList.transform);
						RemoveAndCleanupUIComp (gridRewardList.transform);
						
						arenaHenchView.DespawnAllHench ();
						UIHUD.GetUI_HUDMain ().IsPVPMode = false;
				}
		}
		
		/// <summary>
		/// The rank is 1 plus the number of friends at the front of the list who have more
		/// ChallengePoint than the player. Counting stops at the first friend who is not ahead. For
		/// example, with friends at 900, 700 and 500 and the player at 600, the count rises twice
		/// and returns "3". A tie counts as not ahead, and an empty list gives "1".
		/// </summary>
		private string SearchRankInFriend ()
		{
                List<FriendData> myFriendList = getFriendDataListForRank(FriendData.FriendKind.NORMAL);

                if (myFriendList == null)
                {
                    return "-";
                }

				int Rank = 1;
                for( int i = 0; myFriendList != null && i < myFriendList.Count; i++ )
                {
                    if (myPlayerData.ChallengePoint < myFriendList[i].ChallengePoint)
                    {
                        Rank++;
                    }
                    else
                    {
                        break;
                    }
                }

				return Rank.ToString ();
		}

		/// <summary>
		/// Returns early, leaving myPlayerData and myTeamData unchanged, when the user table or its
		/// player is missing.
		/// </summary>
		private void setUserStatsAndSkillData ()
		{
				//	User Stats
				if ((UserDataTable.Singleton == null)) {
						return;
				}
				
				if ((UserDataTable.Singleton.Player == null)) {
						return;
				}
				
				myPlayerData = UserDataTable.Singleton.Player;

                myTeamData = HenchTeamDataTable.Singleton.PVPTeamData;

                GetUILabel("label_body_title").text = getPVPTitleColor(myPlayerData.PVPTitle);

				//	Arena UI
				GetUILabel ("label_popup_level").text = myPlayerData.PVPLevel.ToString ();
				( GetUIProgressbar ("progressbar_user") as UIProgressBar).value = ( float )myPlayerData.ChallengePointStartFromZero / ( float )myPlayerData.EndChallengePointStartFromZero;				
				GetUILabel ("label_Stats_rank").text =getPVPTitleColor( myPlayerData.PVPTitle);
				GetUILabel ("label_Stats_username").text = myPlayerData.Name;
				GetUILabel ("label_user_level").text = myPlayerData.PVPLevel.ToString();
				GetUILabel ("label_body_rcp").text = myPlayerData.ChallengePoint.ToString ();									
				GetUILabel ("label_body_lcp").text = myPlayerData.WeeklyChallengePoint.ToString ();							
				GetUILabel ("label_body_friendranking").text = SearchRankInFriend ();
                // A ranking of zero or below is shown as a dash rather than a number.
                if (myPlayerData.PVPRanking <= 0)
                {
                    GetUILabel("label_body_globalranking").text = "-";
                }
                else
                {
				    GetUILabel ("label_body_globalranking").text = myPlayerData.PVPRanking.ToString();
                }

				// Member 0 fills the main slot, with two skills and a bomb; member 1 fills the sub
				// slot, with one skill and a bomb. An empty slot is marked IsEmpty, and its
				// sprites are set to the same fixed name so no earlier icon stays visible.
				if (HenchTeamDataTable.Singleton != null) {
						HenchUserData henchInTeam = HenchTeamDataTable.Singleton.PVPTeamData.GetMember (0);
						
						if (henchInTeam != null) {
								GetUIButton ("button_henchSlot_HenchMain").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsFilled, henchInTeam);
								// Skill entries may be null, so each icon is only replaced when
								// its skill exists.
								SkillData skill = henchInTeam.Skill [0];
								if (skill != null) {
										GetUISprite ("sprite_mainSkill1").atlas = AssetBundleManager.Singleton.GetUIAtlas (skill.GetThumbnailID ());
										GetUISprite ("sprite_mainSkill1").spriteName = skill.IconName;											
								}
								skill = henchInTeam.Skill [1];
								if (skill != null) {
										GetUISprite ("sprite_mainSkill2").atlas = AssetBundleManager.Singleton.GetUIAtlas (skill.GetThumbnailID ());
										GetUISprite ("sprite_mainSkill2").spriteName = skill.IconName;														
								}
								// Bomb icons always come from the "bomb_" atlas, with the sprite
								// name derived from a BombData built from the member.
								GetUISprite ("sprite_mainBomb").atlas = AssetBundleManager.Singleton.GetUIAtlas ("bomb_");
								GetUISprite ("sprite_mainBomb").spriteName = PuzzleEffectManager.getBombSpriteName (new BombData (henchInTeam));
						} else {
								GetUIButton ("button_henchSlot_HenchMain").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsEmpty);
								GetUISprite ("sprite_mainSkill1").spriteName = "0000";	
								GetUISprite ("sprite_mainSkill2").spriteName = "0000";	
								GetUISprite ("sprite_mainBomb").spriteName = "0000";	
						}
						henchInTeam = HenchTeamDataTable.Singleton.PVPTeamData.GetMember (1);
						
						if (henchInTeam != null) {
								GetUIButton ("button_henchSlot_HenchSub").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsFilled, henchInTeam);
								SkillData skill = henchInTeam.Skill [0];
								if (skill != null) {
										GetUISprite ("sprite_subSkill1").atlas = AssetBundleManager.Singleton.GetUIAtlas (skill.GetThumbnailID ());
										GetUISprite ("sprite_subSkill1").spriteName = skill.IconName;											
								}
								GetUISprite ("sprite_subBomb").atlas = AssetBundleManager.Singleton.GetUIAtlas ("bomb_");
								GetUISprite ("sprite_subBomb").spriteName = PuzzleEffectManager.getBombSpriteName (new BombData (henchInTeam));
						} else {
								GetUIButton ("button_henchSlot_HenchSub").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsEmpty);
								GetUISprite ("sprite_subSkill1").spriteName = "0000";	
								GetUISprite ("sprite_subBomb").spriteName = "0000";	
						}
				}
				GetUILabel ("label_powerrating").text = myPlayerData.PowerRate.ToString ();
		}
		
		/// <summary>
		/// Asks the friend table for an opponent, passing Environment.TickCount. If none is found,
		/// it logs and returns, leaving the previous opponent and its labels in place.
		/// </summary>
		private void setOppoenentData ()
		{
				if ((FriendDataTable.Singleton == null)) {
						return;
				}
				
				FriendData tmpOpp = FriendDataTable.Singleton.GetOppoenent (Environment.TickCount);
				
				if ((tmpOpp == null)) {
						ZENTATROLogger.Log ("TODO: Handle the case that it couldn't find out PVP Opponenet", ZENTATROLogger.LEVEL.WARNING);
						return;
				}
				
				// If the pick equals the current opponent, it retries with TickCount plus 5, 4, 3,
				// 2 and then 1. That is at most five retries, so the same opponent can still come
				// back.
				if ((myOpponenetData != null)) {
						if (tmpOpp.UserID.Equals (myOpponenetData.UserID)) {
								int refreshCount = 5;
								while (tmpOpp.UserID.Equals(myOpponenetData.UserID)) {
										tmpOpp = FriendDataTable.Singleton.GetOppoenent(Environment.TickCount+refreshCount);
										refreshCount--;
										
										if (refreshCount <= 0) {
												break;
										}			
								}
						}
				}
				
				myOpponenetData = tmpOpp;
				
				GetUILabel ("label_opp_rank").text = getPVPTitleColor (myOpponenetData.PVPTitle);
				GetUILabel ("label_opp_name").text = myOpponenetData.Name;
				GetUILabel ("label_opp_powerrating").text = myOpponenetData.PowerRate.ToString ();
				GetUILabel ("label_body_opp_gold").text = myOpponenetData.RewardCoin.ToString ();
				GetUILabel ("label_body_opp_cp").text = myOpponenetData.RewardChallengePoint.ToString ();
				GetUILabel ("label_enemy_level").text = myOpponenetData.PVPLevel.ToString ();
								
				// HenchList slot 0 is shown as the opponent's main member and slot 1 as the sub
				// member. Null entries mark the slot empty.
				HenchUserData henchInTeam = myOpponenetData.HenchList [0];
				
				if (henchInTeam != null) {
						GetUIButton ("button_henchSlot_oppHenchMain").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsFilled, henchInTeam);
				} else {
						GetUIButton ("button_henchSlot_oppHenchMain").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsEmpty);
				}

				henchInTeam = myOpponenetData.HenchList [1];
				if (henchInTeam != null) {
						GetUIButton ("button_henchSlot_oppHenchSub").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsFilled, henchInTeam);
				} else {
						GetUIButton ("button_henchSlot_oppHenchSub").GetComponent<UIButtonHenchSlot> ().SetType (UIButtonHenchSlot.Type.IsEmpty);
				}

				// Set last, so callers such as the swap button read the new opponent's team right
				// after this returns.
				myOpponentTeamData = myOpponenetData.HenchTeam;
		}

		/// <summary>
		/// Waits frame by frame until RankingObj is active, then one more frame. It clears both
		/// grids and leaves another frame between clearing and building. Because both click
		/// handlers ignore input while myIsWaitingNetwork is set, the StopAllCoroutines calls made
		/// before starting this never cut off the duel coroutine.
		/// </summary>
		private IEnumerator IGenerateRankList(FriendData.FriendKind _type)
		{		

				while(!RankingObj.activeSelf)
				{
						yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
				RemoveAndCleanupUIComp (gridFriendList.transform);
				RemoveAndCleanupUIComp (gridRewardList.transform);
				yield return new WaitForEndOfFrame();
				//	Generate

                GenerateRankList(getFriendDataListForRank(_type));
				yield break;
		}
		
		private void GenerateRankList (List<FriendData> _list)
		{	
				// The grid position is reset before the null check, so even a null list puts the
				// grid back at its start.
				gridFriendList.transform.localPosition = originalFriendGridPos;

				GameObject entry = null;
				SlotArenaRankerInfo info = null;
				
				if(_list == null)
				{
						return;
				}

				// RankEmpty is shown only for an empty list. A null list returns above and leaves
				// it as it was.
				if(_list.Count > 0){
						UIWindow.ShowParentObject (RankEmpty, false);
				}else{
						UIWindow.ShowParentObject (RankEmpty, true);
				}

               
				for (int i = 0; i < _list.Count; i++) {					
						entry = Instantiate (prefabFriendRankInfoSlot) as GameObject;
						// Names follow index and friend ID, for example "button_0_42" for the
						// first entry. The rank passed to SetInfo is the index plus 1, so list
						// order is display order.
						entry.name = string.Format ("button_{0}_{1}", i, _list [i].ID);
						entry.transform.parent = gridFriendList.transform;
						entry.transform.localPosition = Vector3.zero;
						entry.transform.localScale = Vector3.one;
				
						info = entry.GetComponent<SlotArenaRankerInfo> ();
				
						if (info != null) {
								info.SetInfo (_list [i], i + 1);
						}
				

						// Each entry's button is registered so its clicks reach OnButtonClick.
						myUIRegiter.RegisterUIButton (info.GetComponent<UIButton> ());
						
				}
				
				// NGUI's UIGrid lays out its children on its next update when repositionNow is
				// set. The reward list instead calls Reposition directly.
				gridFriendList.repositionNow = true;
		}
		
		/// <summary>
		/// Clears both grids and waits one frame before building, matching the rank list's order.
		/// </summary>
		private IEnumerator IGenerateRewardList ()
		{	
				RemoveAndCleanupUIComp (gridRewardList.transform);
				RemoveAndCleanupUIComp (gridFriendList.transform);
				yield return new WaitForEndOfFrame ();	
				GenerateRewardList ();
				yield break;
		}
		
		/// <summary>
		/// Rows whose type is neither RANKED nor Percentage are skipped.
		/// </summary>
		private void GenerateRewardList ()
		{		
				List<PVPRankingReward> all = PVPRankingRewardDataTable.Singleton.GetAll ();
				
				
				List<PVPRankingReward> tmpRanker = new List<PVPRankingReward> ();
				List<PVPRankingReward> tmpSpecial = new List<PVPRankingReward> ();
				
				for (int i = 0; i < all.Count; i ++) {
						if (all[i].Type == PVPRankingReward.RankType.RANKED) {
								tmpRanker.Add (all[i]);
						}else if (all[i].Type == PVPRankingReward.RankType.Percentage) {
								tmpSpecial.Add (all[i]);
						}
						
				}
				gridRewardList.transform.localPosition = originalRewardGridPos;
				GameObject entry = null;
				SlotArenaRewardInfo info = null;
				int count = 0;
				// Rewards are laid out in pairs, one RANKED slot followed by one Percentage slot per
				// index, so the grid alternates between the two kinds. tmpSpecial is indexed with
				// the RANKED index, so this loop relies on there being at least as many Percentage
				// rows as RANKED rows.
				for (int i = 0; i < tmpRanker.Count; i++) {					
						entry = Instantiate (prefabRewardSlot) as GameObject;
						// count runs across both instantiations. With two RANKED rows, the names
						// are Reward_0 to Reward_3, with RANKED rows on even numbers and
						// Percentage rows on odd ones.
						entry.name = string.Format ("Reward_{0}", count ++);
						entry.transform.parent = gridRewardList.transform;
						entry.transform.localPosition = Vector3.zero;
						entry.transform.localScale = Vector3.one;
						info = entry.GetComponent<SlotArenaRewardInfo> ();
						info.setInfo (tmpRanker[i]);

						entry = Instantiate(prefabRewardSlot) as GameObject;
						entry.name = string.Format ("Reward_{0}", count ++);
						entry.transform.parent = gridRewardList.transform;
						entry.transform.localPosition = Vector3.zero;
						entry.transform.localScale = Vector3.one;
						info = entry.GetComponent<SlotArenaRewardInfo>();
						info.setInfo(tmpSpecial[i]);

				}
				
				// Reposition lays the entries out immediately. The league label shows the week's
				// remaining seconds, converted by TimeConverter.
				gridRewardList.Reposition ();
				GetUILabel ("Label_leagueTime").text = TimeConverter.TimeConverterStampFromSecond (UserDataTable.Singleton.Player.LeftTimeForThisWeekLeague);
		}
		
		/// <summary>
		/// Callback of the stamina purchase prompt. Answering no does nothing. Answering yes either
		/// opens the gem prompt, whose answer goes to OnNotEnoughGem, or marks the window as
		/// waiting and sends the purchase request.
		/// </summary>
		private void OnNotEnoughPVPStamina (bool isYes)
		{
				if (isYes) {							
						StoreData[] storeDataArray = StoreDataTable.Singleton.GetStoreData (StoreData.ProductType.PVPSTAMINA);
						StoreData tmpSD = storeDataArray [0];
						// The gem check uses the first PVPSTAMINA store entry; the same entry
						// supplies the price shown in the prompt and the amount sent to analytics.
						if (( tmpSD.CostGem) > UserDataTable.Singleton.Player.Gems) {
								UIWindow.ShowMessagebox (LocalizeUILabel.Get ("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get ("16_NO", "MESSAGEBOX"), true);					
								return;
						}
						myIsWaitingNetwork = true;
						JaltaTo.ClientNetwork.PURCHASE_PVPSTAMINA (this);
				}
		}
		
		/// <summary>
		/// Runs after the missing-user notice, whatever the answer. It drops that opponent from the
		/// friend table and picks a replacement, which also refreshes the labels.
		/// </summary>
		private void OnNotExistedUserID (bool isYes)
		{
				FriendDataTable.Singleton.Remove (myOpponenetData.ID);
				setOppoenentData ();
		}
		
		private void OnNotEnoughGem (bool isYes)
		{
				if (isYes) {
						UIStore.OpenUIForStore (UIStore.TransactionType.GEM);				
				}		
		}
		
		private void OpenMessageboxForNotEnoughPVPStamina ()
		{
				StoreData[] storeDataArray = StoreDataTable.Singleton.GetStoreData (StoreData.ProductType.PVPSTAMINA);
				StoreData tmpSD = storeDataArray [0];
				// The prompt's confirm button text is formatted with the gem cost of the first
				// PVPSTAMINA store entry.
				string msgForChallengePointConsumption = string.Format (LocalizeUILabel.Get ("38_YES", "MESSAGEBOX"), tmpSD.CostGem);
				UIWindow.ShowMessagebox (LocalizeUILabel.Get ("38_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", OnNotEnoughPVPStamina, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), msgForChallengePointConsumption, LocalizeUILabel.Get ("0_NO", "MESSAGEBOX"));
		}
		
		
		
		private void OnButtonClick (UIButton button)
		{		
				// Clicks are dropped while the window is closed, a request is pending, the store
				// is open, or the tutorial rejects the click.
				if (myWindow.IsOpened == false || myIsWaitingNetwork) {		
						return;
				}
				
				if (UIStore.GetUIStore ().IsOpened) {
						return;
				}
				
				if (MainTutorialManager.Singleton != null) {					
						if (MainTutorialManager.Singleton.OnButtonClick (this, button) == false) {						
								return;
						}
				}
				//	On Click Swap Opponent
				if (button == myWindow.GetUIButton ("button_Swap")) {
						// A new opponent is picked first so SwapOppTeam receives that opponent's
						// team.
						setOppoenentData ();
						arenaHenchView.SwapOppTeam (myOpponentTeamData);		
				} else if (button == myWindow.GetUIButton ("button_Duel")) {
						// With no stamina left, the purchase prompt opens instead of a duel.
						// Otherwise the window is marked waiting before the coroutine starts, so
						// further clicks are ignored.
						if(UserDataTable.Singleton.Player.PVPStamina <= 0)
						{
								OpenMessageboxForNotEnoughPVPStamina();
								return;
						}					

						myIsWaitingNetwork = true;

						StartCoroutine(WaitingForFinishToUpdatePVPStamina());
				} else if (button == myWindow.GetUIButton ("button_ViewRanking")) {
						
						// Hides the stats and challenger toggles, shows the ranking panels and
						// checks Friends, so the friend list is the first view shown.
						GetUICheckbox ("checkbox_Stats").value = false;
						UIWindow.ShowParentObject (GetUICheckbox ("checkbox_Stats").gameObject, false);
						GetUICheckbox ("checkbox_Challenger").value = false;
						UIWindow.ShowParentObject (GetUICheckbox ("checkbox_Challenger").gameObject, false);
						UIWindow.ShowParentObject (RankingObj,true);
						UIWindow.ShowParentObject (StatesObj,true);
						myIsViewRanking = true;
						GetUICheckbox ("checkbox_Friends").value = true;
						UIWindow.ShowParentObject (objFriendList, true);
				UIWindow.ShowParentObject (objRewardList, false);
				// Stops any list build already in progress so only the friend ranking build below
				// fills the grid.
				StopAllCoroutines ();
						
						StartCoroutine(IGenerateRankList(FriendData.FriendKind.NORMAL));
						
				} else {
						UIWindow UIhudMain = UIHUD.GetUI_HUDMain ().GetUIWindow ();
						if (button == UIhudMain.GetUIButton ("button_back")) {
								// Back first closes the ranking panel and restores the toggles.
								// Only when no panel is open does it leave for the town screen and
								// close this window.
								if (myIsViewRanking) {
										UIWindow.ShowParentObject (GetUICheckbox ("checkbox_Stats").gameObject, true);
										UIWindow.ShowParentObject (GetUICheckbox ("checkbox_Challenger").gameObject, true);
										UIWindow.ShowParentObject (RankingObj,false);
										UIWindow.ShowParentObject (StatesObj,false);
										myIsViewRanking = false;
						
								} else {
						
										ScreenManager.Singleton.changeScreen (ScreenManager.Screen.Town);
										UIHUD.OpenUIsForTown ();
										UIHUD.GetUI_HUDMain ().ShowButtons (false, false, true);
										myWindow.Close ();
								}
						} else if (button.name.Contains ("spcAbility")) {
								
								return;
						}
				}
		}
	
		/// <summary>
		/// Uses the same input gates as OnButtonClick. Each branch stops running coroutines first,
		/// so a list build still waiting for RankingObj cannot add entries after the view has
		/// changed.
		/// </summary>
		private void OnCheckboxClick (UIToggle checkbox)
		{
				if (myWindow.IsOpened == false || myIsWaitingNetwork) {					
						return;
				}
				
				if (UIStore.GetUIStore ().IsOpened) {
						return;
				}
				
				if (MainTutorialManager.Singleton != null) {					
						if (MainTutorialManager.Singleton.OnCheckboxClick (this, checkbox) == false) {						
								return;
						}
				}
				
				if (this.GetUICheckbox ("checkbox_Friends") == checkbox) {
						ZENTATROLogger.Log ("Open to Firends checkbox.");
						
						UIWindow.ShowParentObject (objFriendList, true);
				UIWindow.ShowParentObject (objRewardList, false);
				StopAllCoroutines ();
				StartCoroutine(IGenerateRankList(FriendData.FriendKind.NORMAL));
						
				} else if (this.GetUICheckbox ("checkbox_Global") == checkbox) {
						
						ZENTATROLogger.Log ("Open to Global checkbox.");
						UIWindow.ShowParentObject (objFriendList, true);
						UIWindow.ShowParentObject (objRewardList,false);
						StopAllCoroutines ();
						StartCoroutine(IGenerateRankList(FriendData.FriendKind.WORLDRANKING));
						
				} else if (this.GetUICheckbox ("checkbox_Rewards") == checkbox) {			
						
						UIWindow.ShowParentObject (objFriendList, false);
						UIWindow.ShowParentObject (objRewardList,true);
						
						StopAllCoroutines ();
						StartCoroutine (IGenerateRewardList ());
				}
		}
	
		public static void OpenUIForArena ()
		{
				// Opens the arena, then closes the hench view, navigation, sidebar and quest arrow
				// windows that are present, and sets the HUD buttons for this screen.
				GetUI_Arena ().Open ();
				if (UIHenchView.Singleton.IsOpened) {
						UIHenchView.Singleton.Close ();
				}
				
				if (UIHUD.GetUI_HUDMain () != null) {
						UIHUD.GetUI_HUDMain ().ShowButtons (true, false, false);
				}
				
				if (UINavigation.Singleton != null) {
						UINavigation.Singleton.Close ();
				}
				
				if (UIWindow.GetUIWindowWithName ("UISidebar") != null) {
						UIWindow.GetUIWindowWithName ("UISidebar").Close ();
				}
				
				if (UIWindow.GetUIWindowWithName ("UIQuestArrow") != null) {
						UIWindow.GetUIWindowWithName ("UIQuestArrow").Close ();    
				}
		}
		
		/// <summary>
		/// Matches the title exactly and case-sensitively, then prefixes the NGUI color tag chosen
		/// for it. For example, "Veteran" becomes "[00B0F0]Veteran", and an unknown title such as
		/// "Rookie" becomes "[FFFFFF]Rookie".
		/// </summary>
		public static string getPVPTitleColor (string title)
		{
				string Title = string.Empty;
				if (title.Equals ("New Recruit")) {	//	BFBFBF	
						Title = "[BFBFBF]New Recruit";
				} else if (title.Equals ("Neophyte")) {	//YELLOW	
						Title = "[E1E100]Neophyte";
				} else if (title.Equals ("Apprentice")) {	//GREEN	
						Title = "[00B050]Apprentice";
				} else if (title.Equals ("Veteran")) {	//00B0F0	
						Title = "[00B0F0]Veteran";
				} else if (title.Equals ("Duelist")) {	//FFC000	
						Title = "[FFC000]Duelist";
				} else if (title.Equals ("Master Duelist")) {	//0070C0	
						Title = "[0070C0]Master Duelist";
				} else if (title.Equals ("Gladiator")) {	//96883E	
						Title = "[96883E]Gladiator";
				} else if (title.Equals ("Champion")) {	//9160D0	
						Title = "[9160D0]Champion";
				} else if (title.Equals ("Arena Master")) {	//FF6058	
						Title = "[FF6058]Arena Master";
				} else if (title.Equals ("Arena Champion")) {	//FF0000	
						Title = "[FF0000]Arena Champion";
				} else if (title.Equals ("Arena Legend")) {	//FF1EFF	
						Title = "[FF1EFF]Arena Legend";
				} else {
						Title = string.Format ("[FFFFFF]{0}", title);
				} 
				return Title;
		}

		/// <summary>
		/// Polls until NetworkComm finishes any stamina update, then requests the duel against the
		/// current opponent's UserID. myIsWaitingNetwork was set before this started.
		/// </summary>
		private IEnumerator WaitingForFinishToUpdatePVPStamina(){
				while(NetworkComm.Singleton.IsUpdatingPVPStamina == true){		
						yield return new WaitForSeconds(0.01f);
				}
                JaltaTo.ClientNetwork.START_PVP(this, myOpponenetData.UserID);
		}
		
		#region NetworkCaller Members 	
		
		public void OnSuccessfulCall (JaltaTo.FUNC_ID funcID, object param = null)
		{
				// A stamina purchase success clears the waiting flag and reports the gem cost and
				// the player's gems to analytics.
				if (JaltaTo.FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA == funcID) {
						myIsWaitingNetwork = false;	
						
				
						// AnalyticsManager::Buy_PVPstamina
						StoreData[] storeDataArray =StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.PVPSTAMINA);
						StoreData tmpSD= storeDataArray[0];
						int tmpGem = tmpSD.CostGem;
						AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[]{"PVP_Stamina"}, AnalyticsManager.RGACURRENCY.DIAMOND, tmpGem.ToString(), myPlayerData.Gems.ToString());	
				} else if (JaltaTo.FUNC_ID.FN_ID_START_PVP == funcID) {
						// Builds the main member's HenchID followed by "_" and the sub member's
						// ID. If only the sub member exists, appending to null gives a string
						// starting with "_".
						string henchIDString = null;
						if(HenchTeamDataTable.Singleton !=null)
						{

								if(HenchTeamDataTable.Singleton.PVPTeamData.GetMember (0)!=null){
										henchIDString = (HenchTeamDataTable.Singleton.PVPTeamData.GetMember (0).HenchID);
								}
								if(HenchTeamDataTable.Singleton.PVPTeamData.GetMember (1)!=null){
										henchIDString += string.Format ("_{0}",(HenchTeamDataTable.Singleton.PVPTeamData.GetMember (1).HenchID));
								}
								
						}
						AnalyticsManager.Singleton.TrackEventForReliance("Arena_Fight_Start", new string[]{UIOptions.AVATAR_SPRITENAME, henchIDString});

						// The opponent is handed to TurnManager before the current screen is
						// despawned and the "load" scene starts. myIsWaitingNetwork stays set, so
						// input remains blocked during loading.
						TurnManager.SetForPVP (myOpponenetData);
			ScreenManager.Singleton.Despawn ();			
			SceneLoader.Singleton.LoadScene("load", false);
						
				}
		}
		
		public void OnFailedCall (JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = 0)
		{
				ZENTATROLogger.Log ("FuncID: " + funcID + " Result: " + resultCode);
				// Every failure clears the waiting flag first, so the window accepts input again
				// whichever message follows.
				myIsWaitingNetwork = false;

				if (JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM == resultCode) {						
						UIWindow.ShowMessagebox (LocalizeUILabel.Get ("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get ("16_NO", "MESSAGEBOX"), true);			

				} else if(JaltaTo.RESULT_CODE.FAIL_ALREADY_MAX == resultCode) {
						UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get ("81_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("0_OK", "MESSAGEBOX"));								
						
				}else if(JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_STAMINA == resultCode) {
						// If the local stamina is still above zero, the server's stamina error is
						// only logged and no purchase prompt is shown.
						if (UserDataTable.Singleton.Player.PVPStamina > 0) {
								ZENTATROLogger.Log ("Player has PVPStamina: " + UserDataTable.Singleton.Player.PVPStamina + " , but received not enough pvp stamina error", ZENTATROLogger.LEVEL.ERROR);
								return;
						}
						
						OpenMessageboxForNotEnoughPVPStamina ();
				} else if (JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID == resultCode) {
						ZENTATROLogger.Log ("Not existed userID: " + myOpponenetData.UserID, ZENTATROLogger.LEVEL.WARNING);
						// The notice names the missing opponent's UserID, and confirming it calls
						// OnNotExistedUserID to pick a replacement.
						string msg = string.Format (LocalizeUILabel.Get ("31_DESCRIPTION", "MESSAGEBOX"), myOpponenetData.UserID);
						
						UIWindow.ShowConfirmMessagebox (msg, OnNotExistedUserID, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("31_YES", "MESSAGEBOX"));	
				} else if (JaltaTo.RESULT_CODE.FAIL_PVP_TEAM == resultCode) {
						UIWindow.ShowMessagebox (LocalizeUILabel.Get ("52_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("52_YES", "MESSAGEBOX"), LocalizeUILabel.Get ("52_NO", "MESSAGEBOX"), true);									
				}  else {			
						// Result codes not handled above go to NetworkComm's reload prompt along
						// with the function ID.
						NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString ());
				}
		}
	
		#endregion
}
