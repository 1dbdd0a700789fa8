/*
 * Guides the player through tutorial quest 1009 as a chain of finite-state-machine states: back to
 * town, into the campus navigation, picking two materials in the stable, buying a mixing aid, then
 * playing the random mix game until the quest reward window opens. Each nested state gets the
 * MainTutorialManager as its client. StartState prepares it, ExecuteState polls it every update,
 * and the OnGUIEvent, OnEvent and OnNetworkEvent handlers advance it by calling
 * FSMManager.SetState with the next state's type name. States share data only through the manager:
 * PassedTime is reset on entry to time delays, and StringParam carries the first material's ID
 * from state 03 to state 04. Most steps follow one pattern: open the event block while waiting,
 * close it once the focus and arrow highlight the target, and reopen it on exit.
 */
using UnityEngine;
using JaltaTo;

public class Tutorial_1009 
{
	/// <summary>
	/// Compared strictly with the manager's PassedTime, in the same units, so a highlight appears
	/// only once PassedTime has gone past 1; a value of exactly 1 still waits.
	/// </summary>
	private const float DELAY_TO_SHOW_DIALOG = 1f;
	
	/// <summary>
	/// True once the player's AidData holds an entry keyed AID_FOR_RANDMIX; Tutorial_1009_07 reads
	/// it to skip the purchase prompt when the aid is already owned.
	/// </summary>
	public static bool PurchasedRandomAid
	{
		get
		{
			if( UserDataTable.Singleton.Player.AidData.ContainsKey( AidData.AidFor.AID_FOR_RANDMIX ) )
				return true;
			return false;
		}
	}
	
	#region Tutorial_1009_Start
    /// <summary>
    /// Entry state, which picks one of three routes from the quest's progress and from where the
    /// player is when it starts.
    /// </summary>
    public class Tutorial_1009_Start : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private bool myHasFocused = false;
		private string myTargetButtonName = string.Empty;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			
			// A quest that is cleared but not yet rewarded jumps straight to the end state so the
			// reward window can open. If the manager holds a quest other than 1009, the error is
			// logged and the state stays here with nothing scheduled.
			if( myTutorial.CurrentTutorialQuest.IsCleared && !myTutorial.CurrentTutorialQuest.GetReward )
			{
				if( !myTutorial.CurrentTutorialQuestID.Equals("1009") )
				{
					ZENTATROLogger.Log( "Current tutorial quest state is for quest id 1009, but the current tutorial quest id is " + myTutorial.CurrentTutorialQuestID, ZENTATROLogger.LEVEL.ERROR );
					return;
				}
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_End");
				UIWindow.CloseEventBlock();
			}
			else if( !UIStore.GetUIStore().IsOpened && ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_01");
			}
			else
			{
				// This comparison depends on the declared order of ScreenManager.Screen. Every
				// screen from Stable to Evolve is left through the town-map button. If the
				// store is closed and the screen is outside that range, the target name stays
				// empty.
				if( UIStore.GetUIStore().IsOpened )
					myTargetButtonName = "button_back";
				else if( ScreenManager.Singleton.currentScreen >= ScreenManager.Screen.Stable && ScreenManager.Singleton.currentScreen <= ScreenManager.Screen.Evolve )
					myTargetButtonName = "button_townMap";
				
				// On the other route the HUD button that leads back to town is highlighted after
				// the delay. PassedTime starts that delay, and the event block stays open until
				// the highlight is shown.
				UINavigation.Singleton.UpdateNavigationButtons();
				myTutorial.PassedTime = 0;
				UIWindow.OpenEventBlock();
				myHasFocused = false;
			}
        }
		
        public override void ExecuteState(object client)
        {
			// The highlight is shown only once, and OnGUIEvent accepts clicks only after that.
			if( myHasFocused )
				return;
			
			if( myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG )
			{
				UITutorialFocus.ShowFocus("UIMainHUD", myTargetButtonName);
				UITutorialArrow.ShowArrow("UIMainHUD", myTargetButtonName);
				UIWindow.CloseEventBlock();
				myHasFocused = true;
			}
		}
		
		/// <summary>
		/// Removes the highlight and reopens the event block. Every state that leaves this one,
		/// whether Tutorial_1009_01 or Tutorial_1009_End, starts with it open.
		/// </summary>
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			// Only UIButton clicks sent by the HUD or the store count, and only after the
			// highlight appears. Anything else is left unhandled by returning false.
			if( ( typeof(UIHUD) != sender.GetType() &&
				 typeof(UIStore) != sender.GetType() ) ||
				typeof(UIButton) != param.GetType() ||
				!myHasFocused )
				return false;
			
			UIButton button = (UIButton)param;
				
			// The target is looked up on the main HUD even when the click came from the store, so
			// the store's back press matches only if it is the HUD's button_back.
			if(button == UIHUD.GetUI_HUDMain().GetUIButton(myTargetButtonName))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_01");
				return true;
			}
			
			return false;
        }
    }
	#endregion
	
	#region Tutorial_1009_01
    /// <summary>
    /// Highlights the campus button in the navigation bar after the delay and advances when it is
    /// pressed.
    /// </summary>
    public class Tutorial_1009_01 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UINavigation myNavi = null;
		private bool myFocused = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0;
			myNavi = UINavigation.Singleton;
			UIWindow.OpenEventBlock();
			myFocused = false;
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			if( myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG )
			{
				UITutorialFocus.ShowFocus(myNavi.name, "button_01Campus");
				UITutorialArrow.ShowArrow(myNavi.name, "button_01Campus");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			// A HUD back press is reported as handled no matter who sent it or whether the
			// highlight is up yet, and it is checked before every other condition.
			if( typeof(UIButton) == param.GetType() &&
				(UIButton)param == UIHUD.GetUI_HUDMain().GetUIButton("button_back") )
				return true;
				
			// Other clicks count only if they are buttons from the navigation bar and arrive after
			// the highlight is shown.
			if( typeof(UINavigation) != sender.GetType() ||
				typeof(UIButton) != param.GetType() ||
				!myFocused )
				return false;
			
			UIButton button = (UIButton)param;
				
			if(button == myNavi.GetUIButton("button_01Campus"))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_02");
				return true;
			}
			
			return false;
        }
    }
	#endregion

	#region Tutorial_1009_02
    /// <summary>
    /// Same pattern for the random mix entry in the navigation bar. No block is opened here,
    /// because the one reopened by Tutorial_1009_01.EndState is still active until the focus
    /// appears.
    /// </summary>
    public class Tutorial_1009_02 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UINavigation myNavi = null;
		private bool myFocused = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0;
			myNavi = UINavigation.Singleton;
			myFocused = false;
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			if( myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG )
			{
				UITutorialFocus.ShowFocus(myNavi.name, "button_03Random");
				UITutorialArrow.ShowArrow(myNavi.name, "button_03Random");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		
		/// <summary>
		/// The event block is not reopened on exit, because Tutorial_1009_03 closes it only through
		/// its own EndState.
		/// </summary>
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			if( typeof(UINavigation) != sender.GetType() ||
				typeof(UIButton) != param.GetType() ||
				!myFocused )
				return false;
			
			UIButton button = (UIButton)param;
				
			if(button == myNavi.GetUIButton("button_03Random"))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_03");
				return true;
			}
			
			return false;
        }
    }
	#endregion

	#region Tutorial_1009_03
	/// <summary>
	/// Picks the first mix material, explains the step with a dialog, then highlights that hench's
	/// checkbox in the stable list.
	/// </summary>
	public class Tutorial_1009_03 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UIStable myStable = null;
		private HenchUserData myTargetHench = null;
		private UIToggle myTargetCheckbox = null;
		private bool myFocused = false;
		private bool myIsFinishedDialog = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0;
			
			// The first material is the first hench of at most Rare rarity that is not in a team.
			// Its ID is kept in StringParam so the next state can pick a different hench.
			HenchUserData[] hench = HenchUserDataTable.Singleton.GetAllHenchWithRace( HenchData.HenchRace.ALL, false ).ToArray();
			for( int i = 0; i < hench.Length; i++ )
			{
				// Relies on the declared order of HenchRarity: any rarity after RARE is skipped,
				// along with any hench already in a team.
				if( hench[i].Rarity > HenchData.HenchRarity.RARE ||
					HenchTeamDataTable.Singleton.IsMemberOfTeam( hench[i] ) )
					continue;
				myTargetHench = hench[i];
				myTutorial.StringParam = myTargetHench.ID;
				break;
			}
			myStable = UIStable.Singleton;
			
			// With no suitable hench, myFocused stays true and no dialog opens. ExecuteState then
			// never searches, and the state waits without a target.
			if( myTargetHench == null )
			{
				ZENTATROLogger.Log( "Can't find hench that can be the first material for random mix", ZENTATROLogger.LEVEL.ERROR );
				myFocused = true;
				return;
			}
			
			// myFocused is set true so ExecuteState stays idle while the dialog is open.
			// EndOfDialog clears it, which starts the checkbox search.
			myFocused = true;
			myIsFinishedDialog = false;
			UITutorialDialog dialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
			dialog.Open( new string[]{"TUTORIAL_QUEST_1009_01"}, new bool[]{true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true, false );
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			// PassedTime is not reset when the dialog ends, so the first search usually runs
			// straight away. After a miss, the timer is reset and the next try waits until it
			// passes 0.1 again.
			if( myTutorial.PassedTime > 0.1f )
			{
				string[] splitName = null;
				foreach( Transform child in myStable.GridHenchList.transform )
				{	
					// Each list entry's name is expected to hold the hench ID as its third
					// underscore-separated piece. For example, an entry named x_y_42 matches a
					// hench whose ID is "42".
					splitName = child.name.Split( new char[]{ '_' } );
					if( splitName[2].Equals( myTargetHench.ID ) )
					{
						myTargetCheckbox = myStable.GetUICheckbox( child.name );
						break;
					}
				}
				
				// The list may not be filled in yet, so a miss just restarts the short timer and
				// tries again later.
				if( myTargetCheckbox == null )
				{
					myTutorial.PassedTime = 0;
					return;
				}
				
				// UIDragScrollView forwards drags on this widget to its scroll view. Turning it
				// off keeps the highlighted checkbox from moving the list.
				myTargetCheckbox.GetComponent<UIDragScrollView>().enabled = false;
				
				UITutorialFocus.ShowFocus(myStable.name, myTargetCheckbox.name);
				UITutorialArrow.ShowArrow(myStable.name, myTargetCheckbox.name);
				myFocused = true;
			}
		}
		
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			// Toggles are accepted only from the stable, while the hench view can take input, and
			// after the dialog has closed.
			if( typeof(UIStable) != sender.GetType() ||
				typeof(UIToggle) != param.GetType() ||
				!UIHenchView.Singleton.CanGetInput ||
				!myIsFinishedDialog )
				return false;
			
			UIToggle toggle = (UIToggle)param;

			// Only checking the target advances the tutorial; unchecking it or touching any other
			// toggle is ignored.
			if( toggle == myTargetCheckbox && toggle.value )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_04");
				return true;
			}
			
			return false;
        }
		
		/// <summary>
		/// Callback passed to the dialog. It marks the dialog done and lets ExecuteState start
		/// searching for the checkbox.
		/// </summary>
		public void EndOfDialog()
		{
			myIsFinishedDialog = true;
			myFocused = false;
		}
	}
	#endregion

	#region Tutorial_1009_04
	/// <summary>
	/// Picks the second material with the same rules as Tutorial_1009_03, except it must differ
	/// from the first, and highlights it without a dialog.
	/// </summary>
	public class Tutorial_1009_04 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UIStable myStable = null;
		private HenchUserData myTargetHench = null;
		private UIToggle myTargetCheckbox = null;
		private bool myFocused = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0;
			
			HenchUserData[] hench = HenchUserDataTable.Singleton.GetAllHenchWithRace( HenchData.HenchRace.ALL, false ).ToArray();
			for( int i = 0; i < hench.Length; i++ )
			{
				// The ID stored in StringParam by the previous state is excluded, so the two
				// materials are never the same hench.
				if( hench[i].Rarity > HenchData.HenchRarity.RARE ||
					HenchTeamDataTable.Singleton.IsMemberOfTeam( hench[i] ) ||
					myTutorial.StringParam.Equals( hench[i].ID ) )
					continue;
				myTargetHench = hench[i];
				break;
			}
			myStable = UIStable.Singleton;
			
			// With no second candidate, myFocused stays true, ExecuteState never searches and
			// myTargetCheckbox stays null, so no toggle can match in OnGUIEvent.
			if( myTargetHench == null )
			{
				ZENTATROLogger.Log( "CanCan't find hench that can be the second material for random mix", ZENTATROLogger.LEVEL.ERROR );
				myFocused = true;
				return;
			}
			
			myFocused = false;
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			if( myTutorial.PassedTime > 0.1f )
			{
				string[] splitName = null;
				foreach( Transform child in myStable.GridHenchList.transform )
				{	
					splitName = child.name.Split( new char[]{ '_' } );
					if( splitName[2].Equals( myTargetHench.ID ) )
					{
						myTargetCheckbox = myStable.GetUICheckbox( child.name );
						break;
					}
				}
				
				if( myTargetCheckbox == null )
				{
					myTutorial.PassedTime = 0;
					return;
				}
				
				myTargetCheckbox.GetComponent<UIDragScrollView>().enabled = false;
				
				UITutorialFocus.ShowFocus(myStable.name, myTargetCheckbox.name);
				UITutorialArrow.ShowArrow(myStable.name, myTargetCheckbox.name);
				// Closes the event block that Tutorial_1009_03.EndState reopened, now that the
				// second checkbox is highlighted.
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			if( typeof(UIStable) != sender.GetType() ||
				typeof(UIToggle) != param.GetType() ||
				!UIHenchView.Singleton.CanGetInput ||
				!myFocused )
				return false;
			
			UIToggle toggle = (UIToggle)param;

			if( toggle == myTargetCheckbox && toggle.value )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_05");
				return true;
			}
			
			return false;
        }
    }
	#endregion

	#region Tutorial_1009_05
	/// <summary>
	/// Highlights the stable's select button, then polls until the random mix window is open before
	/// moving on.
	/// </summary>
	public class Tutorial_1009_05 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UIRandomMix myRandomMix = null;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myRandomMix = UIRandomMix.GetUI_RandomMix();
			
			UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
			UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");
			
			myTutorial.PassedTime = 0;
        }
		
        public override void ExecuteState(object client)
        {
			// Checks about every half unit of PassedTime, resetting the timer after each check
			// whether or not the window is open.
			if( myTutorial.PassedTime > 0.5f )
			{
				if( myRandomMix.IsOpened )
				{
					FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_06");
				}
				myTutorial.PassedTime = 0;
			}
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			if( typeof(UIStable) != sender.GetType() ||
				typeof(UIButton) != param.GetType() )
				return false;
			
			UIButton button = (UIButton)param;

			// The press only clears the highlight and reopens the block; the state changes later,
			// when ExecuteState sees the window open. There is no EndState here, so the cleanup
			// has to happen in this handler.
			if( button == UIStable.Singleton.GetUIButton("button_henchInfoSelectHench") )
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				UIWindow.OpenEventBlock();
				return true;
			}
			
			return false;
        }
    }
	#endregion
	
	#region Tutorial_1009_06
	/// <summary>
	/// Waits for the random mix window, highlights its buy-aids button with a two-page dialog, and
	/// advances when that button is pressed.
	/// </summary>
	public class Tutorial_1009_06 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UIRandomMix myRandomMix = null;
		private bool myFocused = false;
		private bool myIsFinishedDialog = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myRandomMix = UIRandomMix.GetUI_RandomMix();
			
			myFocused = false;
			myIsFinishedDialog = false;
			
			myTutorial.PassedTime = 0;
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			// Runs once: the highlight and the dialog open together, and myFocused stops
			// ExecuteState from repeating them.
			if( myRandomMix.IsOpened )
			{
				UITutorialFocus.ShowFocus(myRandomMix.name, "button_buymixingaids");
				UITutorialArrow.ShowArrow(myRandomMix.name, "button_buymixingaids");
				UIWindow.CloseEventBlock();
				myFocused = true;
				
				UITutorialDialog dialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
				dialog.Open( new string[]{"TUTORIAL_QUEST_1009_02", "TUTORIAL_QUEST_1009_03"}, new bool[]{true, false}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, OnEndOfDialog, false, false );
			}
		}
		
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

        public override bool OnGUIEvent(object client, object param, object sender)
        {
			// Button presses are ignored until OnEndOfDialog reports that the dialog has finished.
			if( typeof(UIButton) != param.GetType() ||
				typeof(UIRandomMix) != sender.GetType() ||
				!myIsFinishedDialog )
				return false;
			
			UIButton button = (UIButton)param;

			if( button == myRandomMix.GetUIButton("button_buymixingaids") )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_07");
			}
			
			// Even after advancing, the click is returned as unhandled.
			return false;
        }
		
		public void OnEndOfDialog()
		{
			myIsFinishedDialog = true;
		}
    }
	#endregion
	
	#region Tutorial_1009_07
    /// <summary>
    /// Offers the random mix aid in a message box, highlights its yes button, and advances on a
    /// successful purchase reply.
    /// </summary>
    public class Tutorial_1009_07 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UIRandomMix myRandomMix = null;
		private UIMessagebox myMessagebox = null;
		private bool myFocused = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myRandomMix = UIRandomMix.GetUI_RandomMix();
			
			// An aid already owned skips the prompt entirely.
			if( PurchasedRandomAid )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_08");
				return;
			}
			
			// The coin price is used when it is above zero; otherwise the gem price is used. For
			// example, a coin price of 0 and a gem price of 5 shows the gem icon and puts 5 into
			// the yes label.
			bool isCoinPrice = AidDataTable.GetAidCoinPrice( AidData.AidFor.AID_FOR_RANDMIX ) > 0 ? true : false;
			int price = isCoinPrice ? AidDataTable.GetAidCoinPrice( AidData.AidFor.AID_FOR_RANDMIX ) : AidDataTable.GetAidGemPrice( AidData.AidFor.AID_FOR_RANDMIX );
			
			((UIMessagebox)UIWindow.GetUIWindowWithName("UIMessagebox")).CloseByChoosingNo = false;
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("42_DESCRIPTION", "MESSAGEBOX"), 
				isCoinPrice ? "icon_coinBig" : "icon_gemBig", OnPurchaseAid,
				LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
				string.Format(LocalizeUILabel.Get("42_YES", "MESSAGEBOX"), price), 
				LocalizeUILabel.Get("0_NO", "MESSAGEBOX") );
			// The message box is fetched after ShowMessagebox so ExecuteState can poll whether it
			// is open.
			myMessagebox = (UIMessagebox)UIWindow.GetUIWindowWithName("UIMessagebox");
			
			myFocused = false;
			myTutorial.PassedTime = 0;
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			// Highlights the yes button once the message box is open and PassedTime has passed
			// 0.4.
			if( myMessagebox.IsOpened &&
				myTutorial.PassedTime > 0.4f )
			{
				UITutorialFocus.ShowFocus("UIMessagebox", "button_yeswithimage");
				UITutorialArrow.ShowArrow("UIMessagebox", "button_yeswithimage");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}

        /// <summary>
        /// GUI events are never handled in this state; only the network reply can move it on.
        /// </summary>
        public override bool OnGUIEvent(object client, object param, object sender)
        {
			return false;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
			if( typeof(MainTutorialManager.NetworkParam) != param.GetType() )
				return false;
			
			MainTutorialManager.NetworkParam param1 = (MainTutorialManager.NetworkParam)param;
			
			// Only a successful FN_ID_PURCHASE_AID reply advances. A failed purchase leaves the tutorial
			// in this state.
			if( param1.FuncID == FUNC_ID.FN_ID_PURCHASE_AID && param1.IsSuccess )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_08");
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Yes hands the purchase to the random mix window, and the state waits in OnNetworkEvent
		/// for the reply. No only shows a toast.
		/// </summary>
		public void OnPurchaseAid( bool isYes )
		{
			if( isYes )
			{
				myRandomMix.OnPurchaseAid( true );
			}
			else
			{
				UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			}
		}
    }
	#endregion
	
	#region Tutorial_1009_08
    /// <summary>
    /// Clears any highlight left from the purchase step, which has no EndState, then highlights the
    /// random mix button once the window's slot machine reports it is done.
    /// </summary>
    public class Tutorial_1009_08 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private UIRandomMix myRandomMix = null;
		private bool myFocused = false;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			UIWindow.OpenEventBlock();
			UITutorialFocus.CloseFocus();
			UITutorialArrow.CloseArrow();
			myRandomMix = UIRandomMix.GetUI_RandomMix();
			myFocused = false;
			
        }
		
        public override void ExecuteState(object client)
        {
			if( myFocused )
				return;
			
			if( myRandomMix.IsOpened && myRandomMix.slotMachine.isCompelete )
			{
				UITutorialFocus.ShowFocus(myRandomMix.name, "button_randommix");
				UITutorialArrow.ShowArrow(myRandomMix.name, "button_randommix");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		
        public override bool OnGUIEvent(object client, object param, object sender)
        {
			if( typeof(UIButton) != param.GetType() ||
				typeof(UIRandomMix) != sender.GetType() ||
				!myFocused )
				return false;
			
			UIButton button = (UIButton)param;

			if( button == myRandomMix.GetUIButton("button_randommix") )
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				// A network block is opened before moving on; Tutorial_1009_09 closes it once the
				// mixing game object appears.
				UIWindow.OpenNetworkBlock();
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_09");
				return true;
			}
			
			return false;
        }
		
    }
	#endregion
	
	#region Tutorial_1009_09
	/// <summary>
	/// Waits for the mixing game, pauses its timer, and plays a chain of four dialogs, each focused
	/// on a different part of the time display.
	/// </summary>
	public class Tutorial_1009_09 : FiniteStateMachine.EmptyState
    {
    	private MainTutorialManager myTutorial = null;
		private GameObject myRandomMixGameRoot = null;
		
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
			myRandomMixGameRoot = null;
			
        }
		
        public override void ExecuteState(object client)
        {
			// myRandomMixGameRoot doubles as the run-once flag. StartState clears it, so the setup
			// runs only on the first update that finds the game.
			if( myRandomMixGameRoot != null )
				return;
			
			if( UIRandomMix.GetUI_RandomMix().RandomMixingGame != null )
			{
				myRandomMixGameRoot = UIRandomMix.GetUI_RandomMix().RandomMixingGameRoot;
				// Only the game timer is paused while the dialogs are shown; EndOfDialog resumes
				// it.
				UIRandomMix.GetUI_RandomMix().RandomMixingGame.PauseOnlyTime();
				
				UITutorialDialog dialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
				dialog.Open( new string[]{"TUTORIAL_QUEST_1009_04"}, new bool[]{true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialogPart1, false, true );
				
				// Parts of the game are found by a slash-separated hierarchy path built from the
				// root object's name.
				GameObject timeText = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeText");
				// Focus is placed at the element's world x and y. The time text uses a 2 by 1 size
				// and the single points use 1 by 1.
				UITutorialFocus.ShowFocus( timeText.transform.position.x, timeText.transform.position.y, new Vector2( 2f, 1f ) );
				
				UIWindow.CloseNetworkBlock();
			}
		}
		
		/// <summary>
		/// Each dialog's callback opens the next one and moves the focus: time text, first point,
		/// second point, time text again, then EndOfDialog.
		/// </summary>
		public void EndOfDialogPart1()
		{
			UITutorialDialog dialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
			dialog.Open( new string[]{"TUTORIAL_QUEST_1009_05"}, new bool[]{false}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialogPart2, false, true );

			GameObject timeText = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeBar/background/first_point");
			UITutorialFocus.ShowFocus( timeText.transform.position.x, timeText.transform.position.y, new Vector2( 1f, 1f ) );
		}
		
		public void EndOfDialogPart2()
		{
			UITutorialDialog dialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
			dialog.Open( new string[]{"TUTORIAL_QUEST_1009_06"}, new bool[]{true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialogPart3, false, true );

			GameObject timeText = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeBar/background/second_point");
			UITutorialFocus.ShowFocus( timeText.transform.position.x, timeText.transform.position.y, new Vector2( 1f, 1f ) );
		}
		
		public void EndOfDialogPart3()
		{
			UITutorialDialog dialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
			dialog.Open( new string[]{"TUTORIAL_QUEST_1009_07"}, new bool[]{true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, false, false );

			GameObject timeText = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeText");
			UITutorialFocus.ShowFocus( timeText.transform.position.x, timeText.transform.position.y, new Vector2( 2f, 1f ) );
		}
		
		/// <summary>
		/// Moves to Tutorial_1009_10 first, then clears the focus and lets the game timer run
		/// again.
		/// </summary>
		public void EndOfDialog()
		{
			FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1009_10");
			UITutorialFocus.CloseFocus();
			UIRandomMix.GetUI_RandomMix().RandomMixingGame.ResumeOnlyTime();
		}
    }
	#endregion
	
	#region Tutorial_1009_10
	/// <summary>
	/// Watches the running mixing game: pauses it for a notice on string events, and advances once
	/// a mix request with materials arrives.
	/// </summary>
	public class Tutorial_1009_10 : FiniteStateMachine.EmptyState
    {
    	private MixGame myRandomMixingGame = null;
		
        public override void StartState(object client)
        {
			myRandomMixingGame = UIRandomMix.GetUI_RandomMix().RandomMixingGame;
			
			// If the game is missing, the error is logged and the state stays idle.
			if( myRandomMixingGame == null )
			{
				ZENTATROLogger.Log("Random Mixing Game isn't ready", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
        }
		
        public override void ExecuteState(object client)
        {

        }
		
        public override bool OnEvent(object client, object param, object sender)
        {
			// Any string parameter pauses the game timer and shows a confirm box. OnEndConfirm
			// resumes the timer whatever the answer.
			if( typeof(string) == param.GetType() )
			{
				UIRandomMix.GetUI_RandomMix().RandomMixingGame.PauseOnlyTime();
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("27_DESCRIPTION", "MESSAGEBOX"), OnEndConfirm, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if( typeof(MainTutorialManager.FusionMixEvolveRequest) == param.GetType() )
			{
				MainTutorialManager.FusionMixEvolveRequest request = (MainTutorialManager.FusionMixEvolveRequest)param;
				// A request advances only if it has a base hench and a first material. The quest
				// check is sent to the server before the state change.
				if( request.BaseHench != null &&
					request.MaterialHench[0] != null )
				{
					ClientNetwork.CHECK_QUEST( MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true, string.Empty );
					FiniteStateMachine.FSMManager.Singleton.SetState((MainTutorialManager)client, "Tutorial_1009_11");
					return true;
				}
			}
			
			return false;
		}
		
		public void OnEndConfirm( bool isYes )
		{
			UIRandomMix.GetUI_RandomMix().RandomMixingGame.ResumeOnlyTime();
		}
    }
	#endregion
	
	#region Tutorial_1009_11
	/// <summary>
	/// Waits for a bool event from the hench info window; the bool's value is not read.
	/// </summary>
	public class Tutorial_1009_11 : FiniteStateMachine.EmptyState
    {
        public override bool OnEvent(object client, object param, object sender)
        {
			if( typeof(bool) != param.GetType() ||
				typeof(UIHenchInfo) != sender.GetType() )
				return false;
			
			// The end state is entered only if the reward has not been received yet; otherwise the
			// error is logged and the event is left unhandled.
			if( !MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward )
				FiniteStateMachine.FSMManager.Singleton.SetState( MainTutorialManager.Singleton, "Tutorial_1009_End" );
			else
			{
				ZENTATROLogger.Log( "CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + 
							" has been set to be received reward", ZENTATROLogger.LEVEL.ERROR );
				return false;
			}
			
			return true;
		}
    }
	#endregion
	
	#region Tutorial_1009_End
    /// <summary>
    /// Marks the quest ready for reward, opens the reward window and leaves the tutorial machine in
    /// its empty state.
    /// </summary>
    public class Tutorial_1009_End : FiniteStateMachine.EmptyState
    {
		public override void StartState(object client)
		{
			MainTutorialManager tutorial = (MainTutorialManager)client;
			// Entering after the reward has already been received is logged as an error, and the
			// machine is left in this state.
			if( tutorial.CurrentTutorialQuest.GetReward )
			{
				ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward( MainTutorialManager.Singleton.CurrentTutorialQuest );
			
			UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
			
			// Switching to the empty state ends quest 1009's flow; nothing here picks the next
			// tutorial.
			FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME );
		}
    }
	#endregion
}
