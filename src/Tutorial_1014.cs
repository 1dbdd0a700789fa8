/*
 * Runs tutorial quest 1014 as a chain of finite-state-machine states that the MainTutorialManager
 * client moves through by name: Start, then 01 to 09, then End, which hands control back to the
 * empty state. Each state caches the client in StartState and polls in ExecuteState until a delay
 * passes or a window opens. It then shows a focus highlight and an arrow on one button and closes
 * the event block. OnGUIEvent, OnEvent or OnNetworkEvent checks the exact runtime types of sender
 * and parameter before calling SetState for the next state. Dialog callbacks set flags that gate
 * those handlers, so input sent before a dialog ends is ignored.
 */
using UnityEngine;
using JaltaTo;
using System;

public class Tutorial_1014
{
  /// <summary>
  /// Shared wait compared against the client's PassedTime; the test is strictly greater, so
  /// PassedTime must pass 1, not just reach it.
  /// </summary>
  private const float DELAY_TO_SHOW_DIALOG = 1f;

  // FSM states.
  public class Tutorial_1014_Start : FiniteStateMachine.EmptyState
  {
    private MainTutorialManager myTutorial = null;
    /// <summary>
    /// Ensures the focus and arrow are shown only once per unlock, even though ExecuteState keeps
    /// being called.
    /// </summary>
    bool myHasFocused = false;
    /// <summary>
    /// Set to true only by OnFinishUnlock; until then both ExecuteState and OnGUIEvent return
    /// without doing anything.
    /// </summary>
    bool myIsUnlocked = false;

    /// <summary>
    /// Picks one of three branches: jump to End, jump to 01, or unlock an encounter point and wait
    /// for the callback.
    /// </summary>
    public override void StartState (object client)
    {
      myTutorial = (MainTutorialManager)client;

      // The quest is already cleared but its reward has not been taken, so the guided steps are
      // skipped and End opens the reward window directly.
      if (myTutorial.CurrentTutorialQuest.IsCleared && !myTutorial.CurrentTutorialQuest.GetReward)
      {
        // Guards against this state running for a different quest; it logs the id it found and
        // returns without changing state.
        if (!myTutorial.CurrentTutorialQuestID.Equals ("1014")) 
        {
          ZENTATROLogger.Log ("Current tutorial quest state is for quest id 1014, but the current tutorial quest id is " + myTutorial.CurrentTutorialQuestID, ZENTATROLogger.LEVEL.ERROR);
          return;
        }

        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_End");
        UIWindow.CloseEventBlock ();
      }
      else if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
      {
        // Already on the town screen, so pointing at button_townMap is unnecessary and the state
        // moves straight on to 01.
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_01");
      }
      else
      {
        // Cleared before the request so that ExecuteState stays idle until OnFinishUnlock runs.
        myIsUnlocked = false;
        ScreenManager.Singleton.UnlockEncounterPoint (EncounterData.DungeonKind.DRAGON, 
                                                      1, 1, 
                                                      OnFinishUnlock);
        // The block stays open while the unlock runs; ExecuteState closes it once the focus is
        // shown.
        UIWindow.OpenEventBlock ();
      }
    }

    public override void ExecuteState (object client)
    {
      // Both flags are checked: show focus only after the unlock, and only once.
      if (myHasFocused ||
          !myIsUnlocked) 
      {
        return;
      }

      // OnFinishUnlock resets PassedTime, so the 1-unit delay counts from the moment the unlock
      // finishes.
      if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
      {
        UITutorialFocus.ShowFocus("UIMainHUD", "button_townMap");
        UITutorialArrow.ShowArrow("UIMainHUD", "button_townMap");
        UIWindow.CloseEventBlock ();
        myHasFocused = true;
      }
    }

    /// <summary>
    /// Every state that shows a focus clears it in EndState and reopens the event block; the next
    /// state closes the block again when it shows its own focus.
    /// </summary>
    public override void EndState (object client)
    {
      UITutorialArrow.CloseArrow();
      UITutorialFocus.CloseFocus();

      UIWindow.OpenEventBlock ();
    }

    public override bool OnGUIEvent (object client, object param, object sender)
    {
      // Accepts only a UIButton click sent by UIHUD or UINavigation, and only after the focus is
      // shown. The comparison is by exact type, so subclasses are rejected.
      if ((typeof(UIHUD) != sender.GetType() &&
           typeof(UINavigation) != sender.GetType()) ||
          typeof(UIButton) != param.GetType() ||
          !myHasFocused ||
          !myIsUnlocked) 
      {
        return false;
      }

      UIButton uiButton = (UIButton)param;

      // Reference comparison against the HUD's own button_townMap instance; any other button
      // returns false.
      if (uiButton == UIHUD.GetUI_HUDMain().GetUIButton("button_townMap"))
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_01");
        return true;
      }

      return false;
    }

    /// <summary>
    /// Callback passed to UnlockEncounterPoint; it restarts the delay timer and arms ExecuteState
    /// and OnGUIEvent.
    /// </summary>
    public void OnFinishUnlock()
    {
      myTutorial.PassedTime = 0f;
      myHasFocused = false;
      myIsUnlocked = true;
    }
  }

  // FSM states.
  public class Tutorial_1014_01 : FiniteStateMachine.EmptyState
  {
    private MainTutorialManager myTutorial = null;
    private UINavigation myNavi = null;
    private bool myFocused = false;
    private bool myIsFinishedDialog = false;

    /// <summary>
    /// All flags are reset on entry, so entering this state again starts it from the beginning.
    /// </summary>
    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      myTutorial.PassedTime = 0.0f;
      myNavi = UINavigation.Singleton;

      UIWindow.OpenEventBlock ();
      myFocused = false;
      myIsFinishedDialog = false;
    }

    public override void ExecuteState(object client)
    {
      if (myFocused) {
        return;
      }

      // After the delay this shows the focus on button_01Campus and opens a one-page dialog. Its
      // callback, EndOfDialog, unlocks OnGUIEvent.
      if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
      {
        UITutorialFocus.ShowFocus(myNavi.name, "button_01Campus");
        UITutorialArrow.ShowArrow(myNavi.name, "button_01Campus");

        UIWindow.CloseEventBlock ();
        myFocused = true;

        UITutorialDialog anUIDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName ("UITutorialDialog");
        // The bool array has one entry for each text key, as in every Open call in this file.
        anUIDialog.Open ( new string[] { "TUTORIAL_QUEST_1014_01" }, 
                          new bool[] { true }, 
                          UITutorialDialog.TutorialKind.TUTORIAL_QUEST, 
                          new UITutorialDialog.OnEndOfDialogDelegate (EndOfDialog), false);
      }
    }

    public override void EndState(object client)
    {
      UITutorialArrow.CloseArrow();
      UITutorialFocus.CloseFocus ();

      UIWindow.OpenEventBlock ();
    }

    public override bool OnGUIEvent(object client, object param, object sender)
    {
      // A click on the campus button counts only after the dialog has been dismissed.
      if (typeof(UINavigation) != sender.GetType() ||
         typeof(UIButton) != param.GetType() ||
         !myIsFinishedDialog) 
      {
        return false;
      }

      UIButton uiButton = (UIButton)param;

      if (uiButton == myNavi.GetUIButton("button_01Campus"))
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_02");
        return true;
      }

      return false;
    }

    public void EndOfDialog()
    {
      myIsFinishedDialog = true;
    }
  }

  // FSM states.
  public class Tutorial_1014_02 : FiniteStateMachine.EmptyState
  {
    private MainTutorialManager myTutorial = null;
    private UINavigation myNavi = null;
    bool myFocused = false;

    /// <summary>
    /// Has no EndState override and does not open the event block itself; 01's EndState has already
    /// reopened it.
    /// </summary>
    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      myTutorial.PassedTime = 0.0f;
      myNavi = UINavigation.Singleton;
      myFocused = false;
    }

    public override void ExecuteState(object client)
    {
      if (myFocused) {
        return;
      }

      // Same delay pattern as 01, this time aimed at button_04Formula, with no dialog.
      if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
      {
        UITutorialFocus.ShowFocus(myNavi.name, "button_04Formula");
        UITutorialArrow.ShowArrow(myNavi.name, "button_04Formula");

        UIWindow.CloseEventBlock ();
        myFocused = true;
      }
    }

    public override bool OnGUIEvent(object client, object param, object sender)
    {
      // Clicks are accepted only after the focus is shown, because myFocused is set only at that
      // point.
      if (typeof(UINavigation) != sender.GetType() ||
          typeof(UIButton) != param.GetType() ||
          !myFocused) 
      {
        return false;
      }

      UIButton uiButton = (UIButton)param;

      if (uiButton == myNavi.GetUIButton("button_04Formula"))
      {
        // Arrow and focus are closed here before SetState, because this state has no EndState
        // override to do it.
        UITutorialArrow.CloseArrow();
        UITutorialFocus.CloseFocus ();

        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_03");

        return true;
      }

      return false;
    }
  }

  // FSM states.
  public class Tutorial_1014_03 : FiniteStateMachine.EmptyState
  {
    private MainTutorialManager myTutorial = null;
    private HenchMixingData myTargetRecipe = null;
    private UIButton myTargetButton = null;
    bool myFocused = false;
    bool myIsFinishedDialog = false;

    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      myTutorial.PassedTime = 0.0f;

      // Takes the first recipe, in table order, whose IsDiscovered is true. With none found, it
      // logs and stays here without opening the dialog.
      HenchMixingData[] recipes = HenchMixingDataTable.Singleton.GetAll().ToArray();

      for (int i = 0; i < recipes.Length; i++)
      {
        if (!recipes[i].IsDiscovered)
        {
          continue;
        }

        myTargetRecipe = recipes[i];
        break;
      }

      if (myTargetRecipe == null)
      {
        ZENTATROLogger.Log ("Can't find discovered mixing recipe", ZENTATROLogger.LEVEL.ERROR);
        return;
      }

      // Set to true while the dialog is up so ExecuteState stays idle; OnEndOfDialog clears it and
      // starts the button search.
      myFocused = true;
      myIsFinishedDialog = false;

      UITutorialDialog anUIDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName ("UITutorialDialog");
      anUIDialog.Open ( new string[] { "TUTORIAL_QUEST_1014_02" }, 
                        new bool[] { false }, 
                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST, 
                        new UITutorialDialog.OnEndOfDialogDelegate (OnEndOfDialog), 
                        true);
    }

    public override void ExecuteState(object client)
    {
      if (myFocused) {
        return;
      }

      // OnEndOfDialog resets PassedTime, so the search starts a little over 0.1 after the dialog
      // closes.
      if (myTutorial.PassedTime > 0.1f)
      {
        string[] parameters = null;
        foreach (Transform t in UIMixRecipe.GetUI_MixRecipe ().GridMixRecipeList.transform)
        {
          // Each grid child name must contain an underscore. For example, a child named "recipe_7"
          // splits into {"recipe", "7"}, and "7" is compared with the recipe ID.
          parameters = t.name.Split ( new char[] { '_' } );
          if (parameters[1].Equals (myTargetRecipe.ID)) 
          {
            myTargetButton = UIMixRecipe.GetUI_MixRecipe ().GetUIButton (t.name);
            break;
          }
        }

        // No matching child yet, so the timer resets and the search runs again after another 0.1.
        if (myTargetButton == null)
        {
          myTutorial.PassedTime = 0f;
          return;
        }

        // Turns off NGUI's drag-to-scroll on the target button so dragging it does not move the
        // recipe list.
        myTargetButton.GetComponent<UIDragScrollView> ().enabled = false;

        UITutorialFocus.ShowFocus(UIMixRecipe.GetUI_MixRecipe ().name, myTargetButton.name);
        UITutorialArrow.ShowArrow(UIMixRecipe.GetUI_MixRecipe ().name, myTargetButton.name);

        UIWindow.CloseEventBlock ();
        myFocused = true;
      }
    }

    public override void EndState(object client)
    {
      UITutorialArrow.CloseArrow();
      UITutorialFocus.CloseFocus ();

      UIWindow.OpenEventBlock ();
    }

    public override bool OnGUIEvent(object client, object param, object sender)
    {
      // The target button works only after the dialog has finished.
      if (typeof(UIMixRecipe) != sender.GetType() ||
          typeof(UIButton) != param.GetType() ||
          !myIsFinishedDialog) 
      {
        return false;
      }

      UIButton uiButton = (UIButton)param;

      if (uiButton == myTargetButton)
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_04");
        return true;
      }

      return false;
    }

    /// <summary>
    /// Reopens the event block and restarts the timer; ExecuteState closes the block again once it
    /// finds and highlights the button.
    /// </summary>
    public void OnEndOfDialog ()
    {
      myIsFinishedDialog = true;
      myFocused = false;

      UIWindow.OpenEventBlock ();
      myTutorial.PassedTime = 0.0f;
    }
  }

  // FSM states.
  public class Tutorial_1014_04 : FiniteStateMachine.EmptyState
  {
    private MainTutorialManager myTutorial = null;
    private UIFormulaMix myFormulaMix = null;
    bool myFocused = false;
    bool myIsFinishedDialog = false;

    /// <summary>
    /// Flags and timer are reset; this state waits for the formula mix window rather than for a
    /// delay.
    /// </summary>
    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      myFormulaMix = UIFormulaMix.GetUI_FormulaMix ();

      myFocused = false;
      myIsFinishedDialog = false;
      myTutorial.PassedTime = 0.0f;
    }

    public override void ExecuteState(object client)
    {
      if (myFocused) {
        return;
      }

      // Polls each frame until the formula mix window reports IsOpened, then highlights
      // button_buymixingaids and opens the dialog once.
      if (myFormulaMix.IsOpened)
      {
        UITutorialFocus.ShowFocus(myFormulaMix.name, "button_buymixingaids");
        UITutorialArrow.ShowArrow(myFormulaMix.name, "button_buymixingaids");
        myFocused = true;

        UITutorialDialog anUIDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName ("UITutorialDialog");
        anUIDialog.Open ( new string[] { "TUTORIAL_QUEST_1014_03" }, 
          new bool[] { true }, 
          UITutorialDialog.TutorialKind.TUTORIAL_QUEST, 
          new UITutorialDialog.OnEndOfDialogDelegate (OnEndOfDialog), false);

        UIWindow.CloseEventBlock ();
      }
    }

    public override void EndState(object client)
    {
      UITutorialArrow.CloseArrow();
      UITutorialFocus.CloseFocus ();

      UIWindow.OpenEventBlock ();
    }

    public override bool OnGUIEvent(object client, object param, object sender)
    {
      // Takes a UIButton click from UIFormulaMix only after the dialog has ended.
      if (param.GetType () != typeof (UIButton) ||
          sender.GetType () != typeof (UIFormulaMix) ||
          !myIsFinishedDialog) 
      {
        return false;
      }

      UIButton uiButton = (UIButton)param;

      // The state changes to 05 on the aid button, but the handler returns false in every case,
      // including this one.
      if (uiButton == myFormulaMix.GetUIButton ("button_buymixingaids"))
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_05");
      }

      return false;
    }

    /// <summary>
    /// Callback for the dialog; it only unlocks OnGUIEvent.
    /// </summary>
    public void OnEndOfDialog ()
    {
      myIsFinishedDialog = true;
    }
  }

  // FSM states.
  public class Tutorial_1014_05 : FiniteStateMachine.EmptyState
  {
    MainTutorialManager myTutorial = null;
    UIFormulaMix myFormulaMix = null;
    UIMessagebox myMessagebox = null;
    bool myFocused = false;

    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      myFormulaMix = UIFormulaMix.GetUI_FormulaMix ();

      // Uses the shared property: if the formula-mix aid is already owned, the purchase prompt is
      // skipped and 06 starts at once.
      if (PurchasedFormulaAid)
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_06");
        return;
      }

      // Ask player to buy the Formula Aid.
      bool isCoin = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) > 0 ? true : false;
      int price = isCoin ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_FORMMIX);

      UIMessagebox aMessagebox = (UIMessagebox)UIWindow.GetUIWindowWithName ("UIMessagebox");
      // The flag is set on the messagebox window before ShowMessagebox opens it.
      aMessagebox.CloseByChoosingNo = false;

      UIWindow.ShowMessagebox (LocalizeUILabel.Get ("42_DESCRIPTION", "MESSAGEBOX"),
                               isCoin ? "icon_coinBig" : "icon_gemBig",
                               OnPurchaseAid,
                               LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), 
                               string.Format (LocalizeUILabel.Get ("42_YES", "MESSAGEBOX"), price), 
                               LocalizeUILabel.Get ("0_NO", "MESSAGEBOX"));

      // Kept so that ExecuteState can wait for the box's IsOpened before highlighting its yes
      // button.
      myMessagebox = (UIMessagebox)UIWindow.GetUIWindowWithName ("UIMessagebox");

      myFocused = false;
      // Starts the 0.4 wait that ExecuteState checks before showing the focus.
      myTutorial.PassedTime = 0;
    }

    public override void ExecuteState(object client)
    {
      if (myFocused) {
        return;
      }

      if (myMessagebox.IsOpened && myTutorial.PassedTime > 0.4f)
      {
        UITutorialFocus.ShowFocus("UIMessagebox", "button_yeswithimage");
        UITutorialArrow.ShowArrow("UIMessagebox", "button_yeswithimage");

        UIWindow.CloseEventBlock ();
        myFocused = true;
      }
    }

    /// <summary>
    /// GUI clicks never advance this state; only a successful purchase response in OnNetworkEvent
    /// does.
    /// </summary>
    public override bool OnGUIEvent(object client, object param, object sender)
    {
      return false;
    }

    public override bool OnNetworkEvent(object client, object param)
    {
      if (param.GetType () != typeof (MainTutorialManager.NetworkParam))
      {
        return false;
      }

      MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;

      // Only a successful FN_ID_PURCHASE_AID response moves on to 06. Failures and other function
      // ids leave the state unchanged.
      if (networkParam.FuncID == FUNC_ID.FN_ID_PURCHASE_AID 
          && networkParam.IsSuccess)
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_06");
        return true;
      }

      return false;
    }

    /// <summary>
    /// Messagebox callback: yes forwards the purchase to UIFormulaMix, while no only shows a toast
    /// and keeps waiting.
    /// </summary>
    public void OnPurchaseAid (bool isYes)
    {
      if (isYes)
      {
        myFormulaMix.OnPurchaseAid (true);
      }
      else
      {
        UIWindow.ShowToast (LocalizeUILabel.Get ("LABEL_POPUP_BACKKEY","UI_LABEL"));
      }
    }
  }

  // FSM states.
  public class Tutorial_1014_06 : FiniteStateMachine.EmptyState
  {
    MainTutorialManager myTutorial = null;
    UIFormulaMix myFormulaMix = null;
    bool myFocused = false;

    /// <summary>
    /// State 05 has no EndState, so its yes-button focus and arrow are closed here, and the event
    /// block is opened.
    /// </summary>
    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      UIWindow.OpenEventBlock ();
      UITutorialFocus.CloseFocus ();
      UITutorialArrow.CloseArrow ();

      myFormulaMix = UIFormulaMix.GetUI_FormulaMix ();
      myFocused = false;
    }

    public override void ExecuteState(object client)
    {
      if (myFocused) {
        return;
      }

      // Waits until the window is open and its slotMachine reports isCompelete before pointing at
      // button_formulamix.
      if (myFormulaMix.IsOpened && 
          myFormulaMix.slotMachine.isCompelete)
      {
        UITutorialFocus.ShowFocus(myFormulaMix.name, "button_formulamix");
        UITutorialArrow.ShowArrow(myFormulaMix.name, "button_formulamix");

        UIWindow.CloseEventBlock ();
        myFocused = true;
      }
    }

    public override bool OnGUIEvent(object client, object param, object sender)
    {
      if (param.GetType () != typeof (UIButton) ||
          sender.GetType () != typeof (UIFormulaMix) ||
          !myFocused) 
      {
        return false;
      }

      UIButton uiButton = (UIButton)param;

      if (uiButton == myFormulaMix.GetUIButton ("button_formulamix"))
      {
        UITutorialArrow.CloseArrow();
        UITutorialFocus.CloseFocus ();
        // Opens the network block before moving on; state 07 closes it once the mixing game object
        // exists.
        UIWindow.OpenNetworkBlock ();
        FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_07");

        return true;
      }

      return false;
    }
  }

  // FSM states.
  public class Tutorial_1014_07 : FiniteStateMachine.EmptyState
  {
    private MainTutorialManager myTutorial = null;
    private GameObject myFormulaMixGameRoot = null;

    /// <summary>
    /// Clearing the root makes ExecuteState search again each time the state is entered.
    /// </summary>
    public override void StartState(object client)
    {
      myTutorial = (MainTutorialManager)client;
      myFormulaMixGameRoot = null;
    }

    public override void ExecuteState(object client)
    {
      // The cached root doubles as the done flag, so the setup below runs only once.
      if (myFormulaMixGameRoot != null) {
        return;
      }

      if (UIFormulaMix.GetUI_FormulaMix ().FormulaMixingGame != null)
      {
        myFormulaMixGameRoot = UIFormulaMix.GetUI_FormulaMix ().FormulaMixingGameRoot;

        UITutorialDialog anUIDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName ("UITutorialDialog");
        anUIDialog.Open ( new string[] { "TUTORIAL_QUEST_1014_04" }, 
                          new bool[] { true }, 
                          UITutorialDialog.TutorialKind.TUTORIAL_QUEST, 
                          new UITutorialDialog.OnEndOfDialogDelegate (EndOfDialogPart1), false, true);

        // The path is built under the game root's name. It relies on that child existing, since
        // its transform is used straight away.
        GameObject anObject = GameObject.Find (myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/08. TurnCount/Sprite (bg_gamplay_timebarClip)");

        UITutorialFocus.ShowFocus (anObject.transform.position.x, anObject.transform.position.y, new Vector2 (1f, 1f));
        // Closes the network block that state 06 opened when the formula mix button was pressed.
        UIWindow.CloseNetworkBlock ();
      }
    }

    /// <summary>
    /// Called when the first dialog ends: it opens the second dialog and moves the focus to the
    /// LineCount labels.
    /// </summary>
    public void EndOfDialogPart1 ()
    {
      UITutorialDialog anUIDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName ("UITutorialDialog");
      anUIDialog.Open ( new string[] { "TUTORIAL_QUEST_1014_05" }, 
        new bool[] { true }, 
        UITutorialDialog.TutorialKind.TUTORIAL_QUEST, 
        new UITutorialDialog.OnEndOfDialogDelegate (EndOfDialog), false);

      GameObject anObject1 = GameObject.Find (myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/LineCount/Label3");
      GameObject anObject2 = GameObject.Find (myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/LineCount/Label4");

      // Averages the two label positions and drops z. For example, x values of 1 and 3 give a
      // centre x of 2.
      Vector2 focusCenter = (Vector2)(anObject1.transform.position + anObject2.transform.position) / 2f;

      // A 4 by 1 focus, wider than the 1 by 1 used before, so that it covers both labels.
      UITutorialFocus.ShowFocus (focusCenter.x, focusCenter.y, new Vector2 (4f, 1f));
    }

    /// <summary>
    /// Moves to 08 after the second dialog and clears the focus left by EndOfDialogPart1.
    /// </summary>
    public void EndOfDialog ()
    {
      FiniteStateMachine.FSMManager.Singleton.SetState (myTutorial, "Tutorial_1014_08");
      UITutorialFocus.CloseFocus ();
    }
  }

  // FSM states.
  public class Tutorial_1014_08 : FiniteStateMachine.EmptyState
  {
    private GameObject myFormulaMixGameRoot = null;
    private EvolveGame myFormulaMixGame = null;
    /// <summary>
    /// Holds labels Label1 to Label6 from LineCount; index i maps to Label(i+1).
    /// </summary>
    private UISprite[] GoalCounterSprite = new UISprite[6];
    private bool myHasShowingDialog = false;

    public override void StartState(object client)
    {
      myFormulaMixGameRoot = UIFormulaMix.GetUI_FormulaMix ().FormulaMixingGameRoot;
      myFormulaMixGame = UIFormulaMix.GetUI_FormulaMix ().FormulaMixingGame;

      for (int i = 0; i < GoalCounterSprite.Length; i++)
      {
        // A missing component logs an error and returns early, which skips the reset of
        // myHasShowingDialog.
        GoalCounterSprite[i] = GameObject.Find (myFormulaMixGameRoot.name + "/UIRoot/UICamera/Anchor/UI_Panel/LineCount/Label" + (i + 1)).GetComponent<UISprite> ();

        if (GoalCounterSprite[i] == null)
        {
          ZENTATROLogger.Log ("Can't find the goal rune label", ZENTATROLogger.LEVEL.ERROR);
          return;
        }
      }

      myHasShowingDialog = false;
    }
    
    /// <summary>
    /// Dispatches on the runtime type of param: int, evolve request, goal-rune array, or anything
    /// else.
    /// </summary>
    public override bool OnEvent(object client, object param, object sender)
    {
      // An int param indexes GoalCounterSprite, so it must be in the range 0 to 5.
      if (typeof (int) == param.GetType ())
      {
        // The three-page dialog opens only once; later int events are still reported as handled.
        if (myHasShowingDialog) {
          return true;
        }

        int index = (int)param;

        UITutorialFocus.ShowFocus (GoalCounterSprite[index].transform.position.x, GoalCounterSprite[index].transform.position.y, new Vector2 (1f, 2f));

        UITutorialDialog anUIDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName ("UITutorialDialog");
        anUIDialog.Open ( new string[] { "TUTORIAL_QUEST_1014_06",
                                         "TUTORIAL_QUEST_1014_07",
                                         "TUTORIAL_QUEST_1014_08" }, 
                          new bool[] { false, true, true }, 
                          UITutorialDialog.TutorialKind.TUTORIAL_QUEST, 
                          new UITutorialDialog.OnEndOfDialogDelegate (OnEndOfDialog), false);

        myHasShowingDialog = true;
        return true;
      }
      else if (typeof (MainTutorialManager.FusionMixEvolveRequest) == param.GetType ())
      {
        MainTutorialManager.FusionMixEvolveRequest anEvolveRequest = (MainTutorialManager.FusionMixEvolveRequest)param;

        // Needs a base hench and a first material. With both set, it reports the quest check and
        // moves to 09; otherwise it falls through and returns false.
        if (anEvolveRequest.BaseHench != null &&
            anEvolveRequest.MaterialHench [0] != null) 
        {
          UITutorialFocus.CloseFocus();
          ClientNetwork.CHECK_QUEST (MainTutorialManager.Singleton, 
                                     MainTutorialManager.Singleton.CurrentTutorialQuest, 
                                     string.Empty,
                                     0,
                                     true,
                                     string.Empty);
                                                
          FiniteStateMachine.FSMManager.Singleton.SetState ((MainTutorialManager)client, "Tutorial_1014_09");
          return true;
        }
      }
      else if (typeof (EvolveGame.GoalRuneData[]) == param.GetType ())
      {
        EvolveGame.GoalRuneData[] goalRunes = (EvolveGame.GoalRuneData[])param;

        // Needs at least four goal runes. The focus is shown only when the game reports a
        // horizontal rune line.
        if (myFormulaMixGame.IsMixConnectRuneHorizontalLine())
        {
          // Centre x is the mean of runes 2 and 3, and y is rune 2's y times 1.08. For example, x
          // values of 0.4 and 0.6 with y 0.5 give (0.5, 0.54).
          Vector3 focusCenter = new Vector3 ((goalRunes [2].runeInfo.RuneComp.transform.position.x + goalRunes [3].runeInfo.RuneComp.transform.position.x) / 2f,
            goalRunes [2].runeInfo.RuneComp.transform.position.y * 1.08f,
            0);
          UITutorialFocus.ShowFocus (focusCenter.x, focusCenter.y, new Vector2 (4f, 0.5f));
        }
      }
      else if (!UIWindow.GetUIWindowWithName ("UITutorialDialog").IsOpened)
      {
        UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get ("27_DESCRIPTION", "MESSAGEBOX"), 
                                        null,
                                        LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"),
                                        LocalizeUILabel.Get ("0_OK", "MESSAGEBOX"));
      }

      return false;
    }

    /// <summary>
    /// After the three pages it sets the game's DecreaseTurns flag to false and clears the rune
    /// focus.
    /// </summary>
    public void OnEndOfDialog ()
    {
      myFormulaMixGame.DecreaseTurns = false;

      UITutorialFocus.CloseFocus ();
    }
  }

  // FSM states.
  public class Tutorial_1014_09 : FiniteStateMachine.EmptyState
  {
    /// <summary>
    /// Reacts only to a bool sent by UIHenchInfo. If the reward is still unclaimed it moves to End;
    /// if already claimed it logs and returns false.
    /// </summary>
    public override bool OnEvent(object client, object param, object sender)
    {
      if (typeof (bool) != param.GetType () ||
          typeof (UIHenchInfo) != sender.GetType ())
      {
        return false;
      }

      if (!MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward)
      {
        FiniteStateMachine.FSMManager.Singleton.SetState (MainTutorialManager.Singleton, "Tutorial_1014_End");
      }
      else
      {
        ZENTATROLogger.Log ("CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + " has been set to be received reward", ZENTATROLogger.LEVEL.ERROR);
        return false;
      }

      return true;
    }
  }

  // FSM states.
  public class Tutorial_1014_End : FiniteStateMachine.EmptyState
  {
    /// <summary>
    /// Refuses to run a second time once the reward is claimed; otherwise it queues the reward,
    /// opens UIQuestReward and hands the FSM back to the empty state.
    /// </summary>
    public override void StartState(object client)
    {
      MainTutorialManager aTutorial = (MainTutorialManager)client;

      if (aTutorial.CurrentTutorialQuest.GetReward)
      {
        ZENTATROLogger.Log ("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
        return;
      }

      QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward (MainTutorialManager.Singleton.CurrentTutorialQuest);
      UIWindow.GetUIWindowWithName ("UIQuestReward").Open (true);

      FiniteStateMachine.FSMManager.Singleton.SetState (MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
    }
  }

  //-------------------------
  // Public calls
  //-------------------------
  public static bool PurchasedFormulaAid
  {
    // True exactly when the player's AidData dictionary has an AID_FOR_FORMMIX key; state 05 reads
    // it to skip the purchase step.
    get
    {
      if (UserDataTable.Singleton.Player.AidData.ContainsKey (AidData.AidFor.AID_FOR_FORMMIX)) 
      {
        return true;
      }

      return false;
    }
  }
}
