/*
 * Runs a scripted formula-mix tutorial as a chain of finite-state-machine states. Each state hands
 * control to the next by name through FSMManager.SetState on the shared MainTutorialManager. The
 * start state adds two cloned henches under IDs "2" and "3" and credits the first discovered
 * recipe's coin and gem cost, so the mix can run without the player's own resources; state 06
 * debits that cost again and removes both clones once the server confirms CHECK_TUTORIAL. In
 * between, states poll in ExecuteState for a window to appear, then show focus and arrow
 * highlights, block other input, and advance on button events, dialog callbacks or network
 * results. The result hench travels from 06 to 07 through MainTutorialManager.ObjectParam, and the
 * End state queues the quest reward and empties the machine.
 */
using UnityEngine;

public class Tutorial_1506
{
	/// <summary>
	/// True once any aid is stored under AID_FOR_FORMMIX, whatever its contents; Tutorial_1506_03
	/// uses it to skip the purchase prompt.
	/// </summary>
	public static bool PurchasedFormulaAid { get { return UserDataTable.Singleton.Player.AidData.ContainsKey(AidData.AidFor.AID_FOR_FORMMIX) ? true : false; } }

	private const float DELAY_TO_SHOW_DIALOG = 1f;
	/// <summary>
	/// Sets up everything the mix needs (two henches, enough coins and gems, the open formula-mix
	/// screen) and then moves straight to Tutorial_1506_01.
	/// </summary>
	public class Tutorial_1506_Start : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;

			myTutorial.PassedTime = 0f;


			// Picks the first discovered recipe in table order. Tutorial_1506_01 and
			// Tutorial_1506_06 repeat the same scan, so all three use the same recipe as long as
			// discovery flags do not change in between.
			HenchMixingData discoveredMixingRecipe = null;
			HenchMixingData [] recipes = HenchMixingDataTable.Singleton.GetAll().ToArray();
			for ( int i = 0; i < recipes.Length; i++ )
			{
				if ( !recipes[i].IsDiscovered )
					continue;

				discoveredMixingRecipe = recipes[i];
				break;
			}
			// With no discovered recipe, it logs and returns before any state change, so the
			// machine stays here and IsStartingInterativeTutorial keeps its value.
			if ( discoveredMixingRecipe == null )
			{
				ZENTATROLogger.Log("Can't find discovered mixing recipe", ZENTATROLogger.LEVEL.ERROR);
				return;
			}


			// Prepare heenches for forumla max level up
			System.Collections.Generic.List<HenchUserData> discoveredMixingRecipeTargetHench = HenchUserDataTable.Singleton.GetHenchUserDataWithID(discoveredMixingRecipe.TargetHenchID, true);
			// The clone's base is the first owned hench with the recipe's target ID. If there is
			// none, the first hench of the whole table is used instead, and its HenchID is
			// overwritten two lines below.
			HenchUserData targetHenchBase = discoveredMixingRecipeTargetHench.Count > 0 ?  discoveredMixingRecipeTargetHench[0] : null;
			System.Collections.Generic.List<HenchUserData> allh = HenchUserDataTable.Singleton.GetAll();
			HenchUserData clonedHench = (targetHenchBase == null ? allh[0] : targetHenchBase).Clone();
			// The fixed keys "2" and "3" are the contract with later states: Tutorial_1506_04
			// looks both up to start the mix, and Tutorial_1506_06 removes them.
			clonedHench.ID = 2.ToString();
			clonedHench.HenchID = discoveredMixingRecipe.TargetHenchID;
			HenchUserDataTable.Singleton.Add(clonedHench.ID, clonedHench);

			System.Collections.Generic.List<HenchUserData> discoveredMixingRecipeMixedHench = HenchUserDataTable.Singleton.GetHenchUserDataWithID(discoveredMixingRecipe.MixedHenchID, true);
			HenchUserData materialHenchBase = discoveredMixingRecipeMixedHench.Count > 0 ?  discoveredMixingRecipeMixedHench[0] : null;
			clonedHench = (materialHenchBase == null ? allh[0] : materialHenchBase).Clone();
			clonedHench.ID = 3.ToString();
			clonedHench.HenchID = discoveredMixingRecipe.MixedHenchID;
			HenchUserDataTable.Singleton.Add(clonedHench.ID, clonedHench);

			// Called once, after both clones are added.
			HenchUserDataTable.Singleton.SortKeyList();


			// Prepare coins and gem for forumla max level up
			UserDataTable.Singleton.Player.Coins += discoveredMixingRecipe.CostCoins;
			UserDataTable.Singleton.Player.Gems += discoveredMixingRecipe.CostGems;
			// Listeners are notified only when the delegate is set, so the coin and gem display
			// can refresh.
			if ( UserDataTable.Singleton.Player.OnUpateUserData != null )
				UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);


			// Open the mixing recipe window
			UIFormulaMix.OpenUIForFormulaMix();
			ScreenManager.Singleton.changeScreen(ScreenManager.Screen.FormulaMix, null, true);

			FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_01");

			// Cleared only on the successful path, after the next state is set.
			myTutorial.IsStartingInterativeTutorial = false;
		}
	}
	/// <summary>
	/// Shows a two-page dialog, then finds the discovered recipe's button in the recipe list,
	/// highlights it and waits for the player to click it.
	/// </summary>
	public class Tutorial_1506_01 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;

		private HenchMixingData myTargetRecipe;
		private UIButton myTargetButton;

		private bool myFocused;
		private bool myIsFinishedDialog;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;

			myTutorial.PassedTime = 0f;
			

			HenchMixingData [] recipes = HenchMixingDataTable.Singleton.GetAll().ToArray();
			for ( int i = 0; i < recipes.Length; i++ )
			{
				if ( !recipes[i].IsDiscovered )
					continue;

				myTargetRecipe = recipes[i];
				break;
			}
			if ( myTargetRecipe == null )
			{
				ZENTATROLogger.Log("Can't find discovered mixing recipe", ZENTATROLogger.LEVEL.ERROR);
				return;
			}


			// Show dialog
			myFocused = true;
			myIsFinishedDialog = false;
			(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1506_01", "TUTORIAL_QUEST_1506_02" },
				                                                                        new bool[]{ true, false },
				                                                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
				                                                                        OnEndOfDialog,
				                                                                        true);
		}
		public override void ExecuteState(object client)
		{
			if ( myFocused )
				return;

			// Waits more than 0.1 s after the dialog ends before scanning the list.
			if ( myTutorial.PassedTime > 0.1f )
			{
				string[] splitedButton = null;
				// Matches rows by the second underscore-separated part of the child's name. For
				// example, a child named "recipe_12_a" matches recipe ID "12".
				foreach ( Transform child in UIMixRecipe.GetUI_MixRecipe().GridMixRecipeList.transform )
				{
					splitedButton = child.name.Split('_');
					if ( splitedButton[1].Equals(myTargetRecipe.ID) )
					{
						myTargetButton = UIMixRecipe.GetUI_MixRecipe().GetUIButton(child.name);
						break;
					}
				}
				// Wait until child is generated (as callback)
				if ( myTargetButton == null )
				{
					myTutorial.PassedTime = 0f;
					return;
				}


				// Disables drag-scrolling on the highlighted button so that dragging it no longer
				// scrolls the list.
				myTargetButton.GetComponent<UIDragScrollView>().enabled = false;
				UITutorialFocus.ShowFocus(UIMixRecipe.GetUI_MixRecipe().name, myTargetButton.name);
				UITutorialArrow.ShowArrow(UIMixRecipe.GetUI_MixRecipe().name, myTargetButton.name);

				// Input is blocked again once the highlight is shown, and myFocused makes this
				// branch run only once.
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		/// <summary>
		/// Removes the highlight and reopens the event block however the state is left.
		/// </summary>
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}
		/// <summary>
		/// Only a UIButton sent by UIMixRecipe counts, and only after the dialog has finished. The
		/// target button moves to Tutorial_1506_02 and returns true; any other button returns
		/// false.
		/// </summary>
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if ( sender.GetType() != typeof(UIMixRecipe) ||
			     param.GetType() != typeof(UIButton) ||
				 !myIsFinishedDialog )
				return false;

			UIButton button = param as UIButton;
			if ( button == myTargetButton )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_02");
				return true;
			}

			return false;
		}
		/// <summary>
		/// Marks the dialog finished, lets ExecuteState start searching, reopens event input and
		/// restarts the 0.1 s wait.
		/// </summary>
		public void OnEndOfDialog()
		{
			myIsFinishedDialog = true;

			myFocused = false;
			UIWindow.OpenEventBlock();
			myTutorial.PassedTime = 0f;
		}
	}
	/// <summary>
	/// Waits for the formula-mix window to open, highlights the buy-aid button with a one-page
	/// dialog, and moves to Tutorial_1506_03 when that button is pressed after the dialog.
	/// </summary>
	public class Tutorial_1506_02 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;

		private UIFormulaMix myFormulaMix;

		private bool myFocused;

		private bool myIsFinishedDialog;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;

			myFormulaMix = UIFormulaMix.GetUI_FormulaMix();

			myFocused = false;
			myIsFinishedDialog = false;

			myTutorial.PassedTime = 0f;
		}
		public override void ExecuteState(object client)
		{
			if ( myFocused )
				return;

			// Polls until the window reports IsOpened. myFocused is set before the dialog opens,
			// so the focus and dialog are shown only once.
			if ( myFormulaMix.IsOpened )
			{
				UITutorialFocus.ShowFocus(myFormulaMix.name, "button_buymixingaids");
				UITutorialArrow.ShowArrow(myFormulaMix.name, "button_buymixingaids");

				myFocused = true;
				(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1506_03" },
				                                                                            new bool[]{ true },
				                                                                            UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
				                                                                            OnEndOfDialog);
				UIWindow.CloseEventBlock();
			}
		}
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}
		/// <summary>
		/// Returns false for every event, including the matching click that switches to
		/// Tutorial_1506_03.
		/// </summary>
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if ( param.GetType() != typeof(UIButton) ||
				 sender.GetType() != typeof(UIFormulaMix) ||
				 !myIsFinishedDialog )
				return false;

			UIButton button = param as UIButton;
			if ( button == myFormulaMix.GetUIButton("button_buymixingaids") ) // buy aid
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_03");
			}
			return false;
		}
		public void OnEndOfDialog()
		{
			myIsFinishedDialog = true;
		}
	}
	/// <summary>
	/// Offers the formula-mix aid through a message box and highlights its yes button. If the aid
	/// is already stored, it skips straight to Tutorial_1506_04.
	/// </summary>
	public class Tutorial_1506_03 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;

		private UIFormulaMix myFormulaMix;
		private UIMessagebox myMessagebox;

		private bool myFocused;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;
			myFormulaMix = UIFormulaMix.GetUI_FormulaMix();

			// The return also skips the message box and all field setup below.
			if ( PurchasedFormulaAid )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_04");
				return;
			}

			// The coin price is used when it is positive, otherwise the gem price. For example, a
			// coin price of 0 and a gem price of 10 shows the gem icon and puts 10 into the yes
			// label's format string.
			bool isCoinUse = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) > 0 ? true : false;
			int priceToPurchase = isCoinUse ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_FORMMIX);
			(UIWindow.GetUIWindowWithName("UIMessagebox") as UIMessagebox).CloseByChoosingNo = false;
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("42_DESCRIPTION", "MESSAGEBOX"),
			                        isCoinUse ? "icon_coinBig" : "icon_gemBig",
			                        OnPurchaseAid,
			                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
			                        string.Format(LocalizeUILabel.Get("42_YES", "MESSAGEBOX"), priceToPurchase),
			                        LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
			// Kept so ExecuteState can poll whether the box is open.
			myMessagebox = UIWindow.GetUIWindowWithName("UIMessagebox") as UIMessagebox;

			myFocused = false;
			myTutorial.PassedTime = 0f;
		}
		public override void ExecuteState(object client)
		{
			if ( myFocused )
				return;

			// The yes button is highlighted only once the box is open and more than 0.4 s have
			// passed since StartState.
			if ( myMessagebox.IsOpened && myTutorial.PassedTime > 0.4f)
			{
				UITutorialFocus.ShowFocus("UIMessagebox", "button_yeswithimage");
				UITutorialArrow.ShowArrow("UIMessagebox", "button_yeswithimage");

				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			return false;
		}
		/// <summary>
		/// The move to Tutorial_1506_04 happens only on a successful FN_ID_PURCHASE_AID result.
		/// </summary>
		public override bool OnNetworkEvent(object client, object param)
		{
			if ( param.GetType() != typeof(MainTutorialManager.NetworkParam) )
				return false;

			MainTutorialManager.NetworkParam net = param as MainTutorialManager.NetworkParam;
			if ( net.FuncID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_AID && net.IsSuccess )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_04");
				return true;
			}
			return false;
		}
		/// <summary>
		/// Yes stores a fixed BombData under the formula-mix key, replacing any earlier entry, and
		/// hands it to UIFormulaMix as a successful purchase call; this method does not change
		/// state itself. No shows a toast and leaves the state unchanged.
		/// </summary>
		public void OnPurchaseAid(bool isYes)
		{
			if ( isYes )
			{
				AidData.AidFor aidFor = AidData.AidFor.AID_FOR_FORMMIX;
				UserData userData = UserDataTable.Singleton.Player;
				// Fixed tutorial values for the aid: BOMB.NORMAL at level LEVEL3, with 5 as the third
				// argument.
				BombData aidDataInfo = new BombData(BOMB.NORMAL, BOMB_LEVEL.LEVEL3, 5);
				userData.AidData[aidFor] = aidDataInfo;

				ZENTATROLogger.Log("Success to purchase aid" + aidFor,
				              null,
				              ZENTATROLogger.LEVEL.INFO,
				              1);
				myFormulaMix.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_PURCHASE_AID, userData.AidData[aidFor]);
			}
			else
				UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
		}
	}
	/// <summary>
	/// Clears any highlight left from Tutorial_1506_03, waits for the slot machine to finish, and
	/// highlights the formula-mix button. Pressing it starts the mix with both clones and moves to
	/// Tutorial_1506_05.
	/// </summary>
	public class Tutorial_1506_04 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;

		private UIFormulaMix myFormulaMix;

		private bool myFocused;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;
			UIWindow.OpenEventBlock();
			UITutorialFocus.CloseFocus();
			UITutorialArrow.CloseArrow();
			myFormulaMix = UIFormulaMix.GetUI_FormulaMix();

			myFocused = false;
		}
		public override void ExecuteState(object client)
		{
			if ( myFocused )
				return;

			// Both the open window and the finished slot machine are required before the highlight
			// appears.
			if ( myFormulaMix.IsOpened && myFormulaMix.slotMachine.isCompelete )
			{
				// Show the focus of giving up button
				UITutorialFocus.ShowFocus(myFormulaMix.name, "button_formulamix");
				UITutorialArrow.ShowArrow(myFormulaMix.name, "button_formulamix");
				
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// Clicks are ignored until the highlight has been shown.
			if ( param.GetType() != typeof(UIButton) ||
				 sender.GetType() != typeof(UIFormulaMix) ||
				 !myFocused)
				return false;

			UIButton button = param as UIButton;
			if ( button == myFormulaMix.GetUIButton("button_formulamix") ) // give up no mixing aid
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				// The network block stays up until Tutorial_1506_05 closes it, once the mixing
				// game object exists.
				UIWindow.OpenNetworkBlock();


				// Fetches the clones stored under "2" and "3" in Tutorial_1506_Start and passes
				// them as a start-formula-mix result.
				myFormulaMix.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_START_FORMULAMIX, new HenchUserData[]
				                                                                                		 { 
																											HenchUserDataTable.Singleton.Find(2.ToString()),
																											HenchUserDataTable.Singleton.Find(3.ToString())
																										 });

				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_05");
				return false;
			}
			return false;
		}
	}
	/// <summary>
	/// Waits for the mixing game to be created, then runs two dialogs in turn: the first focuses
	/// the turn counter, the second the goal labels. Then it moves to Tutorial_1506_06.
	/// </summary>
	public class Tutorial_1506_05 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;

		private GameObject myFormulaMixGameRoot;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;

			myFormulaMixGameRoot = null;
		}
		public override void ExecuteState(object client)
		{
			// A non-null root marks the setup as done, so the rest runs once.
			if ( myFormulaMixGameRoot != null )
				return;


			if ( UIFormulaMix.GetUI_FormulaMix().FormulaMixingGame != null )
			{
				myFormulaMixGameRoot = UIFormulaMix.GetUI_FormulaMix().FormulaMixingGameRoot;

				(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1014_04" },
				                                                                            new bool[]{ true },
				                                                                            UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
				                                                                            EndOfDialogPart1,
				                                                                            false,
				                                                                            true);

				// Finds the turn-counter sprite by its full scene path under the game root and
				// focuses a 1 by 1 area at its position.
				GameObject go = GameObject.Find(myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/08. TurnCount/Sprite (bg_gamplay_timebarClip)");
				UITutorialFocus.ShowFocus(go.transform.position.x, go.transform.position.y, new Vector2(1f, 1f));

				UIWindow.CloseNetworkBlock();
			}
		}
		public void EndOfDialogPart1()
		{
			(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1014_05" },
				                                                                        new bool[]{ true },
				                                                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
				                                                                        EndOfDialog,
				                                                                        false,
				                                                                        false);

			GameObject goRightmostLabel = GameObject.Find(myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/LineCount/Label3");
			GameObject goLeftmostLabel = GameObject.Find(myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/LineCount/Label4");
			// Takes the midpoint of Label3 and Label4, dropping z. For example, x values of 1 and
			// 3 give 2, and the 4-wide focus spans the label row.
			Vector2 posDialog = (goRightmostLabel.transform.position + goLeftmostLabel.transform.position) / 2f;
			UITutorialFocus.ShowFocus(posDialog.x, posDialog.y, new Vector2(4f, 1f));
		}
		public void EndOfDialog()
		{
			FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1506_06");
			UITutorialFocus.CloseFocus();
		}
	}
	/// <summary>
	/// Guides the mixing game itself: it reacts to event payloads by type, debits the mix cost,
	/// sends CHECK_TUTORIAL, and moves to Tutorial_1506_07 when the server confirms.
	/// </summary>
	public class Tutorial_1506_06 : FiniteStateMachine.EmptyState
	{
		private GameObject myFormulaMixGameRoot;
		private EvolveGame myFormulaMixGame;

		private bool myHasShowingDialog;
		/// <summary>
		/// Holds the goal labels Label1 to Label6; index i holds Label(i + 1).
		/// </summary>
		private UISprite[] GoalCounterSprite = new UISprite[6];

		public override void StartState(object client)
		{
			myFormulaMixGameRoot = UIFormulaMix.GetUI_FormulaMix().FormulaMixingGameRoot;
			myFormulaMixGame = UIFormulaMix.GetUI_FormulaMix().FormulaMixingGame;

			for ( int i = 0; i < 6; ++i )
			{
				// If a label has no UISprite, it logs and returns before myHasShowingDialog is
				// reset.
				GoalCounterSprite[i] = GameObject.Find(myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/LineCount/Label" + (i + 1)).GetComponent<UISprite>();

				if ( GoalCounterSprite[i] == null )
				{
					ZENTATROLogger.Log("Can't find the goal rune label", ZENTATROLogger.LEVEL.ERROR);
					return;
				}
			}

			myHasShowingDialog = false;
		}
		public override bool OnEvent(object client, object param, object sender)
		{
			// An int payload indexes GoalCounterSprite, so it must be 0 to 5. Only the first one
			// shows the focus and three-page dialog; later ones just return true.
			if ( param.GetType() == typeof(int))
			{
				if ( myHasShowingDialog )
					return true;

				int answerState = (int)param;
				UITutorialFocus.ShowFocus(GoalCounterSprite[answerState].transform.position.x,
				                          GoalCounterSprite[answerState].transform.position.y,
				                          new Vector2(1f, 2f));
				(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1014_06", "TUTORIAL_QUEST_1014_07", "TUTORIAL_QUEST_1014_08" },
				                                                                            new bool[]{ false, true, true },
				                                                                            UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
				                                                                            OnEndOfDialog);

				myHasShowingDialog = true;

				return true;
			}
			else if ( param.GetType() == typeof(MainTutorialManager.FusionMixEvolveRequest) )
			{
				MainTutorialManager.FusionMixEvolveRequest req = param as MainTutorialManager.FusionMixEvolveRequest;
				// Acts only when the request has a base hench and a first material.
				if ( req.BaseHench != null && req.MaterialHench[0] != null )
				{
					UITutorialFocus.CloseFocus();


					//mixing cost setting
					HenchMixingData discoveredMixingRecipe = null;
					HenchMixingData [] recipes = HenchMixingDataTable.Singleton.GetAll().ToArray();
					for ( int i = 0; i < recipes.Length; i++ )
					{
						if ( !recipes[i].IsDiscovered )
							continue;

						discoveredMixingRecipe = recipes[i];
						break;
					}

					UserDataTable.Singleton.Player.Coins -= discoveredMixingRecipe.CostCoins;
					UserDataTable.Singleton.Player.Gems -= discoveredMixingRecipe.CostGems;
					if ( UserDataTable.Singleton.Player.OnUpateUserData != null )
						UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
					//~mixing cost setting


					JaltaTo.ClientNetwork.
					               CHECK_TUTORIAL(MainTutorialManager.Singleton,
					               		          MainTutorialManager.Singleton.CurrentTutorialQuest,
					                              0						// In this tutorial, 0 means the index of send code data.
					                              );
					// Returns false after sending, and the state change waits for OnNetworkEvent.
					return false;
				}

			}
			else if ( param.GetType() == typeof(EvolveGame.GoalRuneData[] ))
			{
				// Set the target arrow for the highlight (green center)
				EvolveGame.GoalRuneData[] targetRune = param as EvolveGame.GoalRuneData[];
				// The focus is shown only for a horizontal connection. It is centred between runes
				// 2 and 3, with y raised by 8 percent.
				if ( myFormulaMixGame.IsMixConnectRuneHorizontalLine() )
				{
					Vector3 posDialog = new Vector3((targetRune[2].runeInfo.RuneComp.transform.position.x + targetRune[3].runeInfo.RuneComp.transform.position.x) / 2f,
					                                targetRune[2].runeInfo.RuneComp.transform.position.y * 1.08f,
					                                0f);
					UITutorialFocus.ShowFocus(posDialog.x, posDialog.y, new Vector2(4f, 0.5f));
				}
			}
			else
			{
				// Any other payload type shows a notice, unless the tutorial dialog is open.
				if ( !UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened )
				{
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("27_DESCRIPTION", "MESSAGEBOX"),
				                               null,
				                               LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
				                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				}
			}


			return false;
		}


		/// <summary>
		/// On a successful CHECK_TUTORIAL result it removes both clones and stores the server
		/// payload in ObjectParam for Tutorial_1506_07.
		/// </summary>
		public override bool OnNetworkEvent(object client, object param)
		{
			if ( param.GetType() != typeof(MainTutorialManager.NetworkParam) )
				return false;

			MainTutorialManager.NetworkParam net = param as MainTutorialManager.NetworkParam;
			if ( net.IsSuccess && net.FuncID == JaltaTo.FUNC_ID.FN_ID_CHECK_TUTORIAL )
			{
				HenchUserDataTable.Singleton.Remove(2.ToString());
				HenchUserDataTable.Singleton.Remove(3.ToString());


				MainTutorialManager.Singleton.ObjectParam = net.Param;
				FiniteStateMachine.FSMManager.Singleton.SetState(client as MainTutorialManager, "Tutorial_1506_07");
				return true;
			}
			return false;
		}
		public void OnEndOfDialog()
		{
			// Turns stop decreasing only after the three-page explanation ends.
			myFormulaMixGame.DecreaseTurns = false;

			UITutorialFocus.CloseFocus();
		}
	}
	/// <summary>
	/// Processes the mix result held in ObjectParam: it runs the quest and daily-mission checks
	/// with it, hands it to the formula-mix UI as a result call, then clears ObjectParam.
	/// </summary>
	public class Tutorial_1506_07 : FiniteStateMachine.EmptyState
	{
		public override void StartState(object client)
		{
			QuestManager.CheckQuests(QuestData.DestCondKind.NONE,
			                         string.Empty,
			                         QuestData.CountCondKind.FN_ID_REQUEST_FORMULAMIXRESULT,
			                         QuestData.BoolCondKind.NONE,
			                         string.Empty,
			                         new HenchUserData[]
			                         {
			                         	MainTutorialManager.Singleton.ObjectParam as HenchUserData,
			                         });
			DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.FORMMIX_DONE,
			                                       new HenchUserData[]
			                                       {
			                                       		MainTutorialManager.Singleton.ObjectParam as HenchUserData
			                                       });			
			UIFormulaMix.GetUI_FormulaMix().OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT,
			                                                 MainTutorialManager.Singleton.ObjectParam);
			MainTutorialManager.Singleton.ObjectParam = null;
		}
		/// <summary>
		/// Waits for a bool event from UIHenchInfo. If the quest reward has not been received, it
		/// goes to Tutorial_1506_End; otherwise it logs and stays.
		/// </summary>
		public override bool OnEvent(object client, object param, object sender)
		{
			if ( param.GetType() != typeof(bool) ||
				 sender.GetType() != typeof(UIHenchInfo) )
				return false;


			// If has no more reward, go to end tutlrioal
			if ( !MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, "Tutorial_1506_End");
			}
			// If has, receive again.
			else
			{
				ZENTATROLogger.Log("CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + " has been set to be received reward", ZENTATROLogger.LEVEL.ERROR);
				return false;
			}


			return true;
		}
	}
	/// <summary>
	/// Queues quest 1506's reward and opens the reward window, then empties the machine. If the
	/// reward was already received, it logs and stops with the state unchanged.
	/// </summary>
	public class Tutorial_1506_End : FiniteStateMachine.EmptyState
	{
		public override void StartState(object client)
		{
			QuestData quest = QuestDataTable.Singleton.Find(1506.ToString());
			if ( quest.GetReward )
			{
				ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
				return;
			}

			QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(quest);
			UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
			FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
		}
	}
}
