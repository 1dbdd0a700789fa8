/*
 * Drives the navigation bar that switches between a town menu and a campus menu, opening and
 * closing with a panel fade and sending button clicks on to other screens and windows. Start and
 * Open both run Init, which claims the static singleton once and then wires the data-table
 * delegates, the window-change callback, the button-click delegate and the fader. OpenForTown and
 * OpenForCampus set request flags that UpdateValues reads when the window reports it is opening,
 * and it plays the menu animations forward or in reverse. Clicks are ignored until a fade ends,
 * while a network reply is pending, or while the animation of the menu that owns the button is
 * playing. OnFailedCall clears the waiting flag on any failure, and OnSuccessfulCall clears it for
 * stamina purchase and opponent replies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JaltaTo;

/// <summary>
/// The UIWindow for the navigation
/// </summary>
public class UINavigation : UIWindow, NetworkCaller
{
    /// <summary>
    /// Static Singleton
    /// </summary>
	private static UINavigation mySingleton;
	
    /// <summary>
    /// Property for the left animation of the town
    /// </summary>
    public Animation LeftTownMenu;
	
	/// <summary>
	/// Property for the right animation of the town
	/// </summary>
    public Animation RightTownMenu;
	
	/// <summary>
	/// Property for the left animation of the campus
	/// </summary>
    public Animation LeftCampusMenu;
	
	/// <summary>
	/// UIWindow of this UINavigation
	/// </summary>
	private UIWindow myWindow;

    /// <summary>
    /// The UICompRegister of this UINavigation
    /// </summary>
    private UICompRegister myUIRegister;
	
	/// <summary>
	/// The UIPanelFader of this UINavigation
	/// </summary>
	private UIPanelFader myPanelFader;

    /// <summary>
    /// Flag whether the NormgalFloor Fading is finished
    /// </summary>
	private bool myIsFinishedFading;
    
    /// <summary>
    /// It sets to true for the request to change town menu
    /// </summary>
    public bool SetToChangeTownMenu;

    /// <summary>
    /// It sets to true for the request to change campus menu
    /// </summary>
    public bool SetToChangeCampusMenu;

    /// <summary>
    /// Keeps the current status of the menu
    /// </summary>
    public bool myShowingTownMenu;

    // The flag for that the window is waiting for network response
    private bool myIsWaitingNetwork = false;

    /// <summary>
    /// The flag for that the state of the menu has never played before.
    /// </summary>
    private bool myHasNotBeenPlayed = true;
	
	/// <summary>
	/// Property of the static singleton
	/// </summary>
	/// <value>The singleton.</value>
	public static UINavigation Singleton
	{
		// Returns whichever instance first ran Init, or null before that and after OnDestroy.
		get
		{
			return mySingleton;
		}		
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		// Both flags are reset before Init. With myHasNotBeenPlayed true, the first menu
		// transition skips reversing the other menu's animation. With myIsFinishedFading true,
		// clicks are accepted until a fade starts.
		myHasNotBeenPlayed = true;
		myIsFinishedFading = true;
        Init();

        // If a screen manager exists and the current screen is anything but town, the window fades
        // out through Close. Otherwise, including when there is no screen manager at all, it
        // starts in town state.
        if (ScreenManager.Singleton != null && ScreenManager.Singleton.currentScreen != ScreenManager.Screen.Town)
        {
            Close();
        }
        else
        {
            // The state is set first and then the animation runs. Because myHasNotBeenPlayed is
            // still true, ChangeToTownMenu only clears that flag and plays the town clips forward,
            // with no campus rewind.
            myShowingTownMenu = true;
            ChangeToTownMenu();
        }
        
        // Runs on both paths, so button visibility matches the tutorial state even when the window
        // starts closing.
        UpdateNavigationButtons();
	}

    // OnDestroy()
    void OnDestroy()
    {
        // Clearing the singleton lets a later instance's Init claim it and set up its own fields
        // and delegates.
        mySingleton = null;
        // Remove the delegate.
        HenchMixingDataTable.Singleton.OnUpdateData = null;
        // Init installs these delegates, and clearing them stops the tables from calling back into
        // a destroyed component.
        HenchEvolutionDataTable.Singleton.OnUpdateData = null;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
	public override void Update()
	{
		// base.Update runs every frame even while a network reply is pending. Only the back-key
		// handling below is suspended then.
		base.Update();

        // In Case of Android Back Button
        if (myIsWaitingNetwork) return;
		// The back key is handled only while the campus menu is recorded as shown and the HUD
		// allows it. In the town menu, Escape does nothing here.
		if(Input.GetKeyDown(KeyCode.Escape) && !ShowingTownMenu
            && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
        {
            // When the tutorial allows it, Escape goes through OnButtonClick with the HUD back
            // button. It therefore obeys the same fade, network, tutorial and animation guards as
            // a real tap.
            if (MainTutorialManager.IsOkToUseAndroidBackButton)
            {
                // Android Back Button == BACK Button
                this.OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
            }
            else
            {
                // Android Back Button = OK Button
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
        }
    }

	/// <summary>
	/// Open this instance.
	/// </summary>
	/// <param name="waitForSetting">true if should wait for setting</param>
	public override void Open(bool waitForSetting = false)
	{
		// Only the first Init call does any setup. Each later call logs and returns because the
		// singleton is already set.
		this.Init();
		
		
		// UpdateValues is wired to this window's change hook, and that is where the request flags
		// from OpenForTown and OpenForCampus are read.
		base.Open(waitForSetting);
		// Clicks stay blocked until OnEndOfFade. Alpha is forced to 0 so the fade-in always starts
		// from fully transparent.
		myIsFinishedFading = false;
		myPanelFader.TargetUIPanel.alpha = 0f;
		myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn,this.OnEndOfFade);
	}
	
	/// <summary>
	/// Open this instance with the world map UI setting.
	/// </summary>
	public void OpenForTown()
	{
		// Before any menu animation has played, a stored town state is flipped to campus so that
		// the request below is raised. For example, with myHasNotBeenPlayed true and
		// myShowingTownMenu true, it becomes false, SetToChangeTownMenu becomes true, and
		// UpdateValues then runs ChangeToTownMenu and sets the state back to true.
		if(myHasNotBeenPlayed && myShowingTownMenu)
		{
			myShowingTownMenu = false;
		}

        // Town Menu is shown already.
        if (!myShowingTownMenu)
        {
            // A town request is raised only when campus is the recorded state. If town is already
            // recorded, both flags are left as they were.
            SetToChangeTownMenu = true;
            SetToChangeCampusMenu = false;
        }
		
		// Passes false, the same as the default used by OpenForCampus.
		Open(false);
	}
	
	/// <summary>
	/// Open this instance with the campus UI setting.
	/// </summary>
	public void OpenForCampus()
	{
		// Mirrors OpenForTown. Before anything has played, a stored campus state is flipped to
		// town so that a campus request is raised and played.
		if(myHasNotBeenPlayed && !myShowingTownMenu)
		{
			myShowingTownMenu = true;
		}
        
        // Campus Menu is shown already.
        if (myShowingTownMenu)
        {
            // Clearing the town flag matters because UpdateValues checks the campus flag first and
            // ignores the town flag only when campus is set.
            SetToChangeTownMenu = false;
            SetToChangeCampusMenu = true;
        }
		
		Open();
	}

    /// <summary>
    /// Close this instance.
    /// </summary>
	public override void Close()
	{
		// Closing is deferred. base.Close runs only from OnEndOfFade once the fade-out ends, and
		// clicks stay blocked until then.
		myIsFinishedFading = false;
		myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut,this.OnEndOfFade);
	}
	
    /// <summary>
    /// Init this instance.
    /// </summary>
	private void Init()
	{
		// The first instance to get here claims the singleton and installs both table delegates.
		// Any later call, from this instance or another, logs and returns before the setup below.
		if(mySingleton == null)
		{	
			mySingleton = this;

            // A table that does not exist yet is skipped, and its delegate stays unset.
            if (HenchMixingDataTable.Singleton != null)
            {
                HenchMixingDataTable.Singleton.OnUpdateData = this.UpdateNewFormulaMixingData; // Set delegate.
            }

            if (HenchEvolutionDataTable.Singleton != null)
            {
                HenchEvolutionDataTable.Singleton.OnUpdateData = this.UpdateNewEvolutionData; // Set delegate.
            }
		}
		else
		{
			ZENTATROLogger.Log("Try to init again", ZENTATROLogger.LEVEL.INFO);
			return;
		}
		
	
		// myWindow is this same object typed as UIWindow. Its OnWindowChange hook is pointed at
		// UpdateValues.
		if(myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = this.UpdateValues;
		}

		if(myUIRegister == null)
		{
			// The register is found from this object's layer, and every button click it reports
			// goes to OnButtonClick.
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(this.OnButtonClick);
            // These calls set the first new-marks. The formula and evolution updates both write
            // the campus button's mark, so the evolution update, run last, decides its first
            // state.
            this.UpdateNew();
            this.UpdateNewFormulaMixingData();
            this.UpdateNewEvolutionData();
		}
		
		if(myPanelFader == null)
		{
			// Open and Close both use this fader through TargetUIPanel and FadeScreen.
			myPanelFader = GetComponent<UIPanelFader>();
		}
	}

    /// <summary>
    /// Updates the values.
    /// </summary>
    /// <param name="isOpening">true if is opening</param>
    private void UpdateValues(bool isOpening)
    {
        // Only the opening notification does anything. A closing notification is ignored.
        if (isOpening)
        {
            // Button visibility is refreshed before any menu switch on each opening.
            UpdateNavigationButtons();

            // A campus request is checked first, so when both flags are set only the campus
            // request is acted on.
            if (SetToChangeCampusMenu)
            {
                // If campus is already recorded, the method returns at once. That also skips
                // UpdateNew and leaves SetToChangeCampusMenu set.
                if (!myShowingTownMenu) return;

                // The state field is written directly after the animation instead of through
                // ShowingTownMenu, because the setter would play the transition a second time.
                ChangeToCampusMenu();

                SetToChangeCampusMenu = false;
                myShowingTownMenu = false;
            }
            else if (SetToChangeTownMenu)
            {
                // The town request has the same early return when town is already recorded, which
                // also skips UpdateNew.
                if (myShowingTownMenu) return;

                ChangeToTownMenu();

                SetToChangeTownMenu = false;
                myShowingTownMenu = true;
            }
            
            // Refreshes the mail and boss new-marks each time the window opens without an early
            // return.
            UpdateNew();
		}
	}

    /// <summary>
    /// Gets or sets a value indicating whether this instance is town menu.
    /// </summary>
    /// <value>true if is town menu</value>
    public bool ShowingTownMenu
    {
        // Reads the same field that OpenForTown, OpenForCampus and UpdateValues compare against.
        get { return myShowingTownMenu; }
        set 
        { 
            // Setting the property always plays a transition, even when the value does not change.
            // UpdateValues, by contrast, checks the current state before it switches.
            myShowingTownMenu = value;

            if (myShowingTownMenu)
            {
                ChangeToTownMenu();
            }
            else
            {
                ChangeToCampusMenu();
            }
        }
    }
    
    /// <summary>
    /// Update the navigation buttons
    /// </summary>
    public void UpdateNavigationButtons()
    {
        // Outside a tutorial, meaning no manager or no tutorial in progress, all nine feature
        // buttons are shown, and their UIButtonScale components are left as they are.
        if (MainTutorialManager.Singleton == null 
            || !MainTutorialManager.Singleton.IsTutorialInProgress)
        {
            UIWindow.ShowParentObject(GetUIButton("button_02Store").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_03Social").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_04Mail").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_05Boss").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_arena").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_02Fusion").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_03Random").gameObject, true); 
            UIWindow.ShowParentObject(GetUIButton("button_04Formula").gameObject, true);
            UIWindow.ShowParentObject(GetUIButton("button_05Evolve").gameObject, true);
        }
        else
        {
            // Get All Tutorial Quests
            List<QuestData> questList = QuestDataTable.Singleton.GetOpenedInteractiveTutorialQuests();
            // Each opened interactive tutorial quest ID is parsed with int.Parse, which throws a
            // FormatException for any non-numeric ID.
            List<int> tutorialQuestIDList = new List<int>();
            for (int i = 0; i < questList.Count; ++i)
            {
                tutorialQuestIDList.Add(int.Parse(questList[i].ID));
            }

			// A set current tutorial quest ID selects the threshold branch. The encounter flag
			// depends only on whether any opened interactive tutorial quest exists.
			bool bQuestUIStartTutotial = !string.IsNullOrEmpty(MainTutorialManager.Singleton.CurrentTutorialQuestID);
			bool bEncounterUIStartTutotial = tutorialQuestIDList.Count > 0;
			
			// In the threshold branch, this starting value is replaced by the parsed current
			// tutorial quest ID.
			int nTutorialCurrnetQuestID = (!bQuestUIStartTutotial && !bEncounterUIStartTutotial)?9999:0;

			// Every button is first hidden and its UIButtonScale destroyed. Buttons are then shown
			// again step by step as the current quest ID passes each threshold, and each one shown
			// gets a new UIButtonScale.
			if(bQuestUIStartTutotial)
			{
	            UIWindow.ShowParentObject(GetUIButton("button_02Store").gameObject, false);
                Destroy(GetUIButton("button_02Store").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_03Social").gameObject, false);
                Destroy(GetUIButton("button_03Social").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_04Mail").gameObject, false);
                Destroy(GetUIButton("button_04Mail").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_05Boss").gameObject, false);
                Destroy(GetUIButton("button_05Boss").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_arena").gameObject, false);
                Destroy(GetUIButton("button_arena").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_02Fusion").gameObject, false);
                Destroy(GetUIButton("button_02Fusion").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_03Random").gameObject, false); 
                Destroy(GetUIButton("button_03Random").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_04Formula").gameObject, false);
                Destroy(GetUIButton("button_04Formula").GetComponent<UIButtonScale>());
	            UIWindow.ShowParentObject(GetUIButton("button_05Evolve").gameObject, false);
                Destroy(GetUIButton("button_05Evolve").GetComponent<UIButtonScale>());

                // Example: quest ID 1009 shows Fusion (from 1004), Social, Mail and Boss (1006),
                // Store (1008) and Random (1009). Arena, Formula and Evolve stay hidden.
                nTutorialCurrnetQuestID = int.Parse(MainTutorialManager.Singleton.CurrentTutorialQuestID);

				// Hidden Button To Prevent Tutorial Break
				if(nTutorialCurrnetQuestID >= 1004)
				{
					// The thresholds add up, so a higher ID keeps every button unlocked by a lower
					// threshold.
					UIWindow.ShowParentObject(GetUIButton("button_02Fusion").gameObject, true);
                    GetUIButton("button_02Fusion").gameObject.AddComponent<UIButtonScale>();
				}

				if(nTutorialCurrnetQuestID >= 1006)
				{
					UIWindow.ShowParentObject(GetUIButton("button_03Social").gameObject, true);
                    GetUIButton("button_03Social").gameObject.AddComponent<UIButtonScale>();
					UIWindow.ShowParentObject(GetUIButton("button_04Mail").gameObject, true);
                    GetUIButton("button_04Mail").gameObject.AddComponent<UIButtonScale>();
					UIWindow.ShowParentObject(GetUIButton("button_05Boss").gameObject, true);
                    GetUIButton("button_05Boss").gameObject.AddComponent<UIButtonScale>();
				}

				if(nTutorialCurrnetQuestID >= 1008)
				{
					UIWindow.ShowParentObject(GetUIButton("button_02Store").gameObject, true);
                    GetUIButton("button_02Store").gameObject.AddComponent<UIButtonScale>();
				}
				
				if(nTutorialCurrnetQuestID >= 1009)
				{
					UIWindow.ShowParentObject(GetUIButton("button_03Random").gameObject, true); 
                    GetUIButton("button_03Random").gameObject.AddComponent<UIButtonScale>();
				}
				
				if(nTutorialCurrnetQuestID >= 1012)
				{
					UIWindow.ShowParentObject(GetUIButton("button_arena").gameObject, true);
                    GetUIButton("button_arena").gameObject.AddComponent<UIButtonScale>();
				}

				if(nTutorialCurrnetQuestID >= 1014)
				{
					// From 1014 upward, all nine buttons are visible again.
					UIWindow.ShowParentObject(GetUIButton("button_04Formula").gameObject, true);
					UIWindow.ShowParentObject(GetUIButton("button_05Evolve").gameObject, true);
                    GetUIButton("button_04Formula").gameObject.AddComponent<UIButtonScale>();
                    GetUIButton("button_05Evolve").gameObject.AddComponent<UIButtonScale>();
				}
			}
            else if (EncounterDataTable.Singleton.Find("10102") != null 
                && EncounterDataTable.Singleton.Find("10102").IsCleared)
            {
                // Update Town Quest Icon When Tutorial Cleared
                QuestManager.UpdateSidebar();

                // With no current tutorial quest ID, and once encounter "10102" exists and is
                // cleared, the sidebar is refreshed first and then all nine buttons are shown with
                // a UIButtonScale added to each.
                UIWindow.ShowParentObject(GetUIButton("button_02Store").gameObject, true);
                GetUIButton("button_02Store").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_03Social").gameObject, true);
                GetUIButton("button_03Social").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_04Mail").gameObject, true);
                GetUIButton("button_04Mail").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_05Boss").gameObject, true);
                GetUIButton("button_05Boss").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_arena").gameObject, true);
                GetUIButton("button_arena").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_02Fusion").gameObject, true);
                GetUIButton("button_02Fusion").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_03Random").gameObject, true);
                GetUIButton("button_03Random").gameObject.AddComponent<UIButtonScale>();
                UIWindow.ShowParentObject(GetUIButton("button_04Formula").gameObject, true);
                UIWindow.ShowParentObject(GetUIButton("button_05Evolve").gameObject, true);
                GetUIButton("button_04Formula").gameObject.AddComponent<UIButtonScale>();
                GetUIButton("button_05Evolve").gameObject.AddComponent<UIButtonScale>();
            }
            else
            {
                // With no current tutorial quest ID and that encounter missing or not cleared,
                // every button is hidden and its UIButtonScale destroyed, whether or not any
                // tutorial quests are open.
                UIWindow.ShowParentObject(GetUIButton("button_02Store").gameObject, false);
                Destroy(GetUIButton("button_02Store").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_03Social").gameObject, false);
                Destroy(GetUIButton("button_03Social").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_04Mail").gameObject, false);
                Destroy(GetUIButton("button_04Mail").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_05Boss").gameObject, false);
                Destroy(GetUIButton("button_05Boss").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_arena").gameObject, false);
                Destroy(GetUIButton("button_arena").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_02Fusion").gameObject, false);
                Destroy(GetUIButton("button_02Fusion").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_03Random").gameObject, false);
                Destroy(GetUIButton("button_03Random").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_04Formula").gameObject, false);
                Destroy(GetUIButton("button_04Formula").GetComponent<UIButtonScale>());
                UIWindow.ShowParentObject(GetUIButton("button_05Evolve").gameObject, false);
                Destroy(GetUIButton("button_05Evolve").GetComponent<UIButtonScale>());
            }
		}
    }

    /// <summary>
    /// Handler to indicate new Evolution data available.
    /// </summary>
    private void UpdateNewEvolutionData()
    {
        // This parameterless overload is the table's delegate. It passes on the first entry of the
        // ready list, or null when the list is null or empty, and the overload below only checks
        // for null.
        if (HenchEvolutionDataTable.Singleton == null) return;

        HenchEvolutionData[] readyEvolutionData
            = HenchEvolutionDataTable.Singleton.GetDiscoveredAndReadyEvolveData(true);
        if (readyEvolutionData != null && readyEvolutionData.Length > 0)
        {
            this.UpdateNewEvolutionData(readyEvolutionData[0]);
        }
        else
        {
            this.UpdateNewEvolutionData(null);
        }
    }

    /// <summary>
    /// Handler to indicate new Evolution data available.
    /// </summary>
    /// <param name="evolutionData">Evolution data.</param>
    public void UpdateNewEvolutionData(HenchEvolutionData evolutionData)
    {
        // Only null versus non-null matters, and the data's fields are never read. The campus mark
        // is shared with the formula handler, so it reflects whichever ran last. For example, a
        // formula update with data followed by an evolution update with null leaves the campus
        // mark hidden.
        bool showNewMark = evolutionData != null;

        UISprite sprite = this.GetUISprite("Sprite_new", this.GetUIButton("button_01Campus").transform);
        // The visibility is set on the sprite's parent object rather than on the sprite itself.
        UIWindow.ShowParentObject(sprite.transform.parent.gameObject, showNewMark);

        sprite = this.GetUISprite("Sprite_new", this.GetUIButton("button_05Evolve").transform);
        UIWindow.ShowParentObject(sprite.transform.parent.gameObject, showNewMark);
    }

    /// <summary>
    /// Handler to indicate new Formula Mixing data available.
    /// </summary>
    private void UpdateNewFormulaMixingData()
    {
        // Works the same way as the evolution overload: the first ready mixing entry, or null,
        // decides the marks.
        if (HenchMixingDataTable.Singleton == null) return;

        HenchMixingData[] readyMixingData
            = HenchMixingDataTable.Singleton.GetDiscoveredAndReadyMixingData(true);
        if (readyMixingData != null && readyMixingData.Length > 0)
        {
            this.UpdateNewFormulaMixingData(readyMixingData[0]);
        }
        else
        {
            this.UpdateNewFormulaMixingData(null);
        }
    }

    /// <summary>
    /// Handler to indicate new Formula Mixing data available.
    /// </summary>
    /// <param name="mixingData">new Formula Mixing data.</param>
    public void UpdateNewFormulaMixingData(HenchMixingData mixingData)
    {
        // Toggles the campus and formula marks through each sprite's parent, and the campus mark
        // is shared with the evolution handler.
        bool showNewMark = mixingData != null;
        
        UISprite sprite = this.GetUISprite("Sprite_new", this.GetUIButton("button_01Campus").transform);
        UIWindow.ShowParentObject(sprite.transform.parent.gameObject, showNewMark);

        sprite = this.GetUISprite("Sprite_new", this.GetUIButton("button_04Formula").transform);
        UIWindow.ShowParentObject(sprite.transform.parent.gameObject, showNewMark);
    }

    /// <summary>
    /// Shows the New Mail and New Boss.
    /// </summary>
    public void UpdateNew()
    {
        // The mail mark shows when at least one invitation mail or one notification exists. Unlike
        // the campus, formula and evolve marks, this toggles the sprite's own object, not its
        // parent.
        UISprite sprite = this.GetUISprite("Sprite_new", this.GetUIButton("button_04Mail").transform);
        sprite.gameObject.SetActive(MailDataTable.Singleton.GetInvitationMailList(true).Count > 0
                                 || NotificationDataTable.Singleton.GetAll(true).Count > 0);

        // The boss mark shows when the world boss table returns at least one entry.
        sprite = this.GetUISprite("Sprite_new", this.GetUIButton("button_05Boss").transform);
        sprite.gameObject.SetActive(WorldBossDataTable.Singleton.GetAll(true).Count > 0);
    }

    /// <summary>
    /// Changes to town menu.
    /// 
    /// *Don't update hidind camput buttons when returning from Encounter Play stage.
    /// </summary>
    private void ChangeToTownMenu(bool returningFromEP = false)
    {
        // The first transition in this window's life only clears the flag, because there is no
        // campus animation to undo yet. Later calls rewind the campus animation first.
        if (myHasNotBeenPlayed)
        {
            myHasNotBeenPlayed = false;
        }
        else
        {
            // A speed of -1 with the time set to the clip length makes the AnimationState play
            // backwards from its end toward its start.
            this.LeftCampusMenu[this.LeftCampusMenu.clip.name].speed = -1;
            this.LeftCampusMenu[this.LeftCampusMenu.clip.name].time = this.LeftCampusMenu[this.LeftCampusMenu.clip.name].length;
            this.LeftCampusMenu.Play();
        }

        // Both town clips are set back to forward speed, because ChangeToCampusMenu leaves them at
        // -1.
        this.RightTownMenu[this.RightTownMenu.clip.name].speed = this.LeftTownMenu[this.LeftTownMenu.clip.name].speed = 1;

        this.RightTownMenu.Play();
        this.LeftTownMenu.Play();

        // The calls in this class pass no argument, so the HUD buttons are updated on each town
        // transition.
        if (!returningFromEP)
        {
            UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
        }
    }

    /// <summary>
    /// Changes to campus menu
    /// </summary>
    private void ChangeToCampusMenu()
    {
        // The first transition only clears the flag. Later ones rewind both town clips together
        // before the campus clip plays.
        if (myHasNotBeenPlayed)
        {
            myHasNotBeenPlayed = false;
        }
        else
        {
            float reverse = -1;
            LeftTownMenu[LeftTownMenu.clip.name].speed = reverse;
            RightTownMenu[RightTownMenu.clip.name].speed = reverse;
            // Both town clips start from the left clip's length, so this rewind assumes the two
            // clips share a length.
            LeftTownMenu[LeftTownMenu.clip.name].time = RightTownMenu[RightTownMenu.clip.name].time
                                      = LeftTownMenu[LeftTownMenu.clip.name].length;

            RightTownMenu.Play();
            LeftTownMenu.Play();
        }

        // The campus clip is set back to forward speed, because ChangeToTownMenu leaves it at -1
        // after a rewind.
        LeftCampusMenu[LeftCampusMenu.clip.name].speed = 1;
        LeftCampusMenu.Play();
        // The HUD gets a different first argument than in the town transition, and no flag can
        // skip this update.
        UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
    }

    /// <summary>
    /// Handles the messagebox
    /// </summary>
    /// <param name='isYes'>
    /// Is yes.
    /// </param>
    private void OnNotEnoughPVPStamina(bool isYes)
    {
        // Only a yes answer starts the purchase. The waiting flag then blocks clicks and back-key
        // handling until OnSuccessfulCall or OnFailedCall reports the stamina call.
        if (isYes)
        {
            myIsWaitingNetwork = true;

            ClientNetwork.PURCHASE_PVPSTAMINA(this);
        }
    }

    /// <summary>
    /// Handler for user so that he can move to the team edit
    /// </summary>
    /// <param name="isYes">is Yes</param>
    private void OnEditTeam(bool isYes)
    {
        // The team edit UI is opened before the screen change. This also serves as the yes handler
        // when the opponent reply carries no data.
        if (isYes)
        {
            UITeam.OpenUIForTeamEdit();
            ScreenManager.Singleton.changeScreen(ScreenManager.Screen.TeamEdit);
        }
    }

    /// <summary>
    /// Handler for user so that he can move to the gem store
    /// </summary>
    /// <param name="isYes">is Yes</param>
    private void OnNotEnoughGem(bool isYes)
    {
        if (isYes)
        {
            // A yes opens the store on its gem transaction type.
            UIStore.OpenUIForStore(UIStore.TransactionType.GEM);
        }
    }

    // For Overflow Check
    public void OnOverflowHench(bool isYes)
    {
        if (isYes)
        {
            // Used by both the Arena and World buttons when the hench storage is overflowed. A yes
            // moves to the stable screen.
            ScreenManager.Singleton.JumpToStable(true);
        }
    }
    
    /// <summary>
    /// OnButtonClick Event Handler
    /// </summary>
    /// <param name="button">Button</param>
    private void OnButtonClick(UIButton button)
    {
        // Clicks are dropped while the window is closed, while a fade runs, or while a network
        // reply is pending.
        if ((!myWindow.IsOpened) || (!myIsFinishedFading)) return;
        if (myIsWaitingNetwork) return;
        
        if(MainTutorialManager.Singleton != null)
        {
            // The tutorial manager can veto any click. When it returns false, nothing below runs.
            if (!MainTutorialManager.Singleton.OnButtonClick(this, button)) return;
        }

        // Campus, Store, Social, Mail and the event boss button respond only while the left town
        // clip is idle. Each returns after it is handled, except Campus, which falls through to
        // the later checks.
        if (!LeftTownMenu.isPlaying)
        {
            if (button == GetUIButton("button_01Campus"))
            {
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Home", new string[] { "Henches" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                // The setter plays the town-to-campus animation before the screen change.
                ShowingTownMenu = false;
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
            }
            else if (button == GetUIButton("button_02Store"))
            {
                // The tutorial can veto opening the store. If it does, no analytics or ad request
                // is sent.
                if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIStore")))
                {
                    return;
                }

                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Home", new string[] { "Store" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                // An ad content request of kind STORE_OPEN is made before the store window opens.
                AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.STORE_OPEN);
                
                UIStore.OpenUIForStore();
                return;
            }
            else if (button == GetUIButton("button_03Social"))
            {
                if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIFriends")))
                {
                    return;
                }

                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Home", new string[] { "Social" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                // With fewer than 10 rentable random users, 15 more are requested. The friends
                // window opens right away without waiting, and this call does not set
                // myIsWaitingNetwork.
                if(FriendDataTable.Singleton.GetRentableRandomUserList().Count < 10)
                {
                    ClientNetwork.GET_RANDOMUSER(this, 15);
                }
                
                UIFriends.OpenUIForFriends();
                return;
            }
            else if (button == GetUIButton("button_04Mail"))
            {
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Home", new string[] { "Mail" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                UIMail.OpenUIForMail();
                return;
            }
            else if (button == GetUIButton("button_05Boss"))
            {
                // Opens the event window only when at least one world boss is open, and otherwise
                // shows a notice. Unlike button_boss below, it sends no analytics event.
                if (WorldBossDataTable.Singleton.GetOpenedWorldBossData().Length > 0)
                {
                    UIEvent.OpenUIForEvent();
                }
                else
                {
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("53_DESCRIPTION", "MESSAGEBOX"), null,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                }
                return;
            }
        }

        // Arena, World and the other boss button are gated on the right town clip being idle.
        if (!RightTownMenu.isPlaying)
        {
            if (button == GetUIButton("button_arena"))
            {
                // The overflow check is skipped only while the current tutorial quest ID is
                // exactly "1012". With no tutorial manager, the check always applies.
                if (MainTutorialManager.Singleton == null || !"1012".Equals(MainTutorialManager.Singleton.CurrentTutorialQuestID))
                {
                    if(HenchUserDataTable.Singleton.IsOverflowed)
                    {
                        UIWindow.ShowMessagebox(
                                LocalizeUILabel.Get("11_DESCRIPTION", "MESSAGEBOX"),
                                this.OnOverflowHench,
                                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                                LocalizeUILabel.Get("11_YES", "MESSAGEBOX"),
                                LocalizeUILabel.Get("11_NO", "MESSAGEBOX"),
                                true);
                        return;
                    }
				}

				// An empty first slot in the PVP team leads to a yes/no box offering team edit.
				// The tutorial can veto even that box.
				if(HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0) == null)
				{
					if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UITeam")))
					{
						return;
					}

					UIWindow.ShowMessagebox(
                                LocalizeUILabel.Get("52_DESCRIPTION", "MESSAGEBOX"),
                                this.OnEditTeam,
                                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                                LocalizeUILabel.Get("52_YES", "MESSAGEBOX"),
                                LocalizeUILabel.Get("52_NO", "MESSAGEBOX"),
                                true);
                    return;
                }

                // The same UITeam veto is checked again once the team has a first member.
                if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UITeam")))
                {
                    return;
                }

                // With four or fewer cached opponents, opponents and ranking are both fetched and
                // clicks are blocked, and the opponent reply opens the arena. For example, 3
                // opponents takes this network path, while 5 opens the arena at once.
                if (FriendDataTable.Singleton.OpponentList.Count <= 4)
                {
                    AnalyticsManager.Singleton.TrackEventForReliance(
                        "Home", new string[] { "Arena" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                    myIsWaitingNetwork = true;
                    ClientNetwork.GET_PVPOPPONENT(this);
                    ClientNetwork.GET_PVPRANKING(this);
                }
                else
                {
                    if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIArena")))
                    {
                        return;
                    }

                    AnalyticsManager.Singleton.TrackEventForReliance(
                        "Home", new string[] { "Arena" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                    // No request is made on this path, so the flag is simply kept cleared.
                    myIsWaitingNetwork = false;
                    UIArena.OpenUIForArena();
                    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Arena);
                }
                return;
            }
            else if (button == GetUIButton("button_world"))
            {
                // The overflow check here has no tutorial exception, unlike the Arena button.
                if (HenchUserDataTable.Singleton.IsOverflowed)
                {
                    UIWindow.ShowMessagebox(
                            LocalizeUILabel.Get("12_DESCRIPTION", "MESSAGEBOX"),
                            this.OnOverflowHench,
                            LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                            LocalizeUILabel.Get("12_YES", "MESSAGEBOX"),
                            LocalizeUILabel.Get("12_NO", "MESSAGEBOX"),
                            true);
					return;
				}

                // The same top-up rule as Social: below 10 rentable users, 15 more are requested
                // without blocking clicks.
                if (FriendDataTable.Singleton.GetRentableRandomUserList().Count < 10)
                {
                    ClientNetwork.GET_RANDOMUSER(this, 15);
                }

                // The order is HUD buttons first, then world-map UIs closed, analytics sent, and
                // finally the screen changed.
                UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
                UIHUD.CloseUIsForWorldMap();

                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Home", new string[] { "Map" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.WorldMap);
                return;
            }
            else if (button == GetUIButton("button_boss"))
            {
                // Analytics are sent only when a boss is open. Otherwise the same notice as the
                // event boss button is shown.
                if (WorldBossDataTable.Singleton.GetOpenedWorldBossData().Length > 0)
                {
                    AnalyticsManager.Singleton.TrackEventForReliance(
                        "Home", new string[] { "Boss" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                    UIEvent.OpenUIForEvent();
                }
                else
                {
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("53_DESCRIPTION", "MESSAGEBOX"), null,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                }
                return;
            }
        }

        // Stable, Fusion, Random, Formula, Evolve and the HUD back button respond only while the
        // left campus clip is idle.
        if (!LeftCampusMenu.isPlaying)
        {
            if (button == GetUIButton("button_01Stable"))
            {
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Henches", new string[] { "Stable" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                UIStable.OpenUIForStable();
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Stable);
            }
            else if (button == GetUIButton("button_02Fusion"))
            {
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Henches", new string[] { "Fusion" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                UIFusion.OpenUIForFuse();
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Fusion);
            }
            else if (button == GetUIButton("button_03Random"))
            {
                // The analytics event is sent before the tutorial veto, so it is logged even when
                // the tutorial blocks the random mix window.
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Henches", new string[] { "Random" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIRandomMix")))
                {
                    return;
                }

                UIRandomMix.OpenUIForRandomMix();
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.RandomMix);
            }
            else if (button == GetUIButton("button_04Formula"))
            {
                // As with Random, analytics are tracked before the tutorial veto is checked.
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Henches", new string[] { "Formula" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIFormulaMix")))
                {
                    return;
                }

                UIFormulaMix.OpenUIForFormulaMix();
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.FormulaMix);
                // Entering formula mix hides both the formula mark and the shared campus mark by
                // passing null.
                UpdateNewFormulaMixingData(null);
            }
            else if (button == GetUIButton("button_05Evolve"))
            {
                AnalyticsManager.Singleton.TrackEventForReliance(
                    "Henches", new string[] { "Evolve" }, AnalyticsManager.RGACURRENCY.NONE, null, null);

                UIEvolve.OpenUIForEvolve();
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Evolve);
                // Entering evolve hides the evolve mark and the shared campus mark in the same
                // way.
                UpdateNewEvolutionData(null);
            }
            else if (button == UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_back"))
            {
                // if any other UIs are open, just return.
                if (UIWindow.GetUIWindowWithName("UIStore").IsOpened == true ||
                        UIWindow.GetUIWindowWithName("UIQuestLog").IsOpened == true ||
                        UIWindow.GetUIWindowWithName("UIOptions").IsOpened == true ||
                        UIWindow.GetUIWindowWithName("UIMail").IsOpened == true ||
						UIWindow.GetUIWindowWithName("UIEvent").IsOpened == true ||
						UIWindow.GetUIWindowWithName("UIDailyMission").IsOpened == true)
				{
                    // Back does nothing while any of the six listed windows is open, so those
                    // windows keep the back action.
                    return;
                }

				// The setter plays the campus-to-town animation before the screen switches to
				// town.
				ShowingTownMenu = true;
				ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Town);
			}
		}
	}

    /// <summary>
    /// Handles the end of fade.
    /// </summary>
    /// <param name="finishedFade">Finished fade.</param>
    public void OnEndOfFade(UIPanelFader.FadeKind finishedFade)
    {
        // The end of either fade re-enables clicks.
        myIsFinishedFading = true;
		
        if (finishedFade == UIPanelFader.FadeKind.FadeIn)
        {
            // Do Nothing
        }
        else if (finishedFade == UIPanelFader.FadeKind.FadeOut)
        {
            // A finished fade-out completes the deferred close that Close started.
            base.Close();
        }
    }

    #region Network Caller

    /// <summary>
    /// Only the stamina purchase and opponent replies are handled. Any other success, such as the
    /// ranking or random-user reply, has no effect here.
    /// </summary>
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        // Purchase PVP Stamina
        if (funcID == FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA)
        {
            myIsWaitingNetwork = false;

            // The analytics price is the gem cost of the first stamina store entry. An empty array
            // would throw an IndexOutOfRangeException here.
            StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
            
            int price = storeData[0].CostGem;
            
            AnalyticsManager.Singleton.TrackEventForReliance(
                "Home", new string[] { "PVP_Stamina" },
                AnalyticsManager.RGACURRENCY.DIAMOND, price.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
        }
        // GET_PVPOPPONENT
        else if (funcID == FUNC_ID.FN_ID_GET_PVPOPPONENT)
        {
            myIsWaitingNetwork = false;

            // The cast throws an InvalidCastException for a param of another type. A null param
            // leads to the team edit offer instead of the arena.
            FriendDataTable friendData = (FriendDataTable)param;

            if(friendData == null)
            {
                UIWindow.ShowMessagebox(
                        LocalizeUILabel.Get("22_DESCRIPTION", "MESSAGEBOX"),
                        this.OnEditTeam,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                        LocalizeUILabel.Get("22_YES", "MESSAGEBOX"),
                        LocalizeUILabel.Get("22_NO", "MESSAGEBOX"),
                        true);
            }
            else
            {
                // The tutorial can still veto the arena after the network reply, and the waiting
                // flag is already cleared by then.
                if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIArena")))
                {
                    return;
                }

                UIArena.OpenUIForArena();
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Arena);
            }
        }
    }

    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
    {
        // Every failure is logged and clears the waiting flag, so clicks and the back key work
        // again whatever the call was.
        ZENTATROLogger.Log("FuncID: " + funcID + " Result: " + resultCode);
        myIsWaitingNetwork = false;
        
        // GET_RANDOMUSER
        if (funcID == FUNC_ID.FN_ID_GET_RANDOMUSER)
        {
            // A missing-ID failure adds the player ID to the reload message, and other codes show
            // only the code.
            if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        // GET_PVPOPPONENT
        else if(funcID == FUNC_ID.FN_ID_GET_PVPOPPONENT)
        {
            // A failed opponent fetch always offers a reload. Failures of calls not listed here,
            // such as the ranking fetch, are only logged.
            NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
        }
        // Purchase PVP Stamina
        else if (funcID == FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA)
        {
            // Not enough gems offers the gem store, already-max shows a notice, and any other code
            // falls back to the reload box.
            if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
            {
                UIWindow.ShowMessagebox(
                        LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"),
                        this.OnNotEnoughGem,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                        LocalizeUILabel.Get("16_YES", "MESSAGEBOX"),
                        LocalizeUILabel.Get("16_NO", "MESSAGEBOX"),
                        true);
            }
            else if (resultCode == RESULT_CODE.FAIL_ALREADY_MAX)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("81_DESCRIPTION", "MESSAGEBOX"), null,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
    }

    #endregion
}
