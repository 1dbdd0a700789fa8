/*
 * Runs the fusion screen, which feeds up to six material henches held in slot buttons into a base
 * hench and shows the coin cost and the experience it will gain. The base hench comes from
 * SetBaseHenchForFusion and the materials from SetMaterialHenchSlot. Every opening of the window
 * runs UpdateValues, which either clears everything (when ToReInit is set) or works out cost and
 * experience again from the filled slots. Pressing fuse checks rarity and coins, records the base
 * hench's level and experience, and sends a fuse request; the result comes back through
 * OnSuccessfulCall or OnFailedCall. Init must run before any slot method, because each of them
 * uses the six slot scripts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Implements JaltaTo.NetworkCaller so this window can be passed as the callback target to
/// REQUEST_FUSERESULT.
/// </summary>
public class UIFusion : UIWindow, JaltaTo.NetworkCaller
{
    /// <summary>
    /// GetHenchSlot maps SLOT1 to SLOT6 onto the six slot buttons, and NONE, SLOTBASE and RESULT
    /// return null there.
    /// </summary>
    public enum HenchSlot
    {
        NONE,
        SLOTBASE,
        SLOT1,
        SLOT2,
        SLOT3,
        SLOT4,
        SLOT5,
        SLOT6,
        RESULT
    }

    /// <summary>
    /// Picks the cost icon in SetCost; this file only ever passes Basic.
    /// </summary>
    public enum CoinType
    {
        Basic,
        Premium
    }

    /// <summary>
    /// OnSuccessfulCall parses LabelCost and LabelEXPGaining as integers. When a fuse completes
    /// they must hold SetCost and SetResult output, not the "-" that ResetInfo writes.
    /// </summary>
    public UILabel LabelCost;
    public UISprite SpriteCost;
    public UILabel LabelEXPGaining;

    /// <summary>
    /// The hench that receives the experience. It is null until SetBaseHenchForFusion runs, and
    /// while it is null the select and fuse buttons do nothing.
    /// </summary>
    private HenchUserData henchFusionBase;
    /// <summary>
    /// Found by button name in Init. Slots 1 to 6 match indices 0 to 5 in SetMaterialHenchSlot and
    /// the order in which materials are collected.
    /// </summary>
    private UIButtonHenchSlot scriptHenchSlot1;
    private UIButtonHenchSlot scriptHenchSlot2;
    private UIButtonHenchSlot scriptHenchSlot3;
    private UIButtonHenchSlot scriptHenchSlot4;
    private UIButtonHenchSlot scriptHenchSlot5;
    private UIButtonHenchSlot scriptHenchSlot6;

    /// <summary>
    /// Set to FOR_FUSE when the material selector is opened from this window.
    /// </summary>
    public UIStable.UIStableFor previousSelectedSlot;

    public GameObject ParentHenchBasicInfo;
    public GameObject ParentNoHenchInfo;

    /// <summary>
    /// Set by OpenUIForFuse and used up on the next opening in UpdateValues, which clears the
    /// candidate ID, the slots and the labels, then resets the flag.
    /// </summary>
    public bool ToReInit;

    /// <summary>
    /// Only ResetInfo_FuseHench_CandidateID writes this in this file, setting it back to empty.
    /// </summary>
    public string fuseHench_candidateID = string.Empty;

    private UIWindow myWindow;
    private UICompRegister myUIRegiter;

    /// <summary>
    /// True from the moment a fuse request is sent until a callback arrives. While it is set,
    /// Update ignores the back key and OnButtonClick ignores every button.
    /// </summary>
    private bool myIsWaitingNetwork;
    /// <summary>
    /// A snapshot of the base hench taken just before the request. It is passed to FuseResult so
    /// the result screen can compare before and after.
    /// </summary>
    private int myLevelBeforeFuse;
    private int myExpBeforeFuse;
    private int myExpStartFromZeroBeforeFuse;
    private int myEndExpStartFromZeroBeforeFuse;

	#region Callback Function

    #region JaltaTo
    /// <summary>
    /// param carries the base hench after fusion. The method reports it to quests and daily
    /// missions, logs analytics, and hands the before-fuse snapshot to FuseResult before switching
    /// to that window.
    /// </summary>
    public void OnSuccessfulCall (JaltaTo.FUNC_ID funcID, System.Object param = null)
    {
        if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_FUSERESULT)
        {
            HenchUserData basicHench = (HenchUserData)param;

            QuestManager.CheckQuests(JaltaTo.FUNC_ID.FN_ID_REQUEST_FUSERESULT.ToString(), basicHench);
			DailyMissionManager.CheckDailyMissions (DailyMissionData.CountCondKind.FUSE_DONE, basicHench);

            // Names are joined with ";" in slot order, skipping empty slots. For example, slots 1
            // and 3 holding A and C give "A;C". If slot 1 is empty and slot 2 holds B, the result
            // is ";B", because the empty start string is still formatted in.
            string materialHenchName = string.Empty;

            if (scriptHenchSlot1.henchUserData != null)
            {
                materialHenchName = scriptHenchSlot1.henchUserData.Name;
            }
            if (scriptHenchSlot2.henchUserData != null)
            {
                materialHenchName = string.Format("{0};{1}", materialHenchName, scriptHenchSlot2.henchUserData.Name);
            }
            if (scriptHenchSlot3.henchUserData != null)
            {
                materialHenchName = string.Format("{0};{1}", materialHenchName, scriptHenchSlot3.henchUserData.Name);
            }
            if (scriptHenchSlot4.henchUserData != null)
            {
                materialHenchName = string.Format("{0};{1}", materialHenchName, scriptHenchSlot4.henchUserData.Name);
            }
            if (scriptHenchSlot5.henchUserData != null)
            {
                materialHenchName = string.Format("{0};{1}", materialHenchName, scriptHenchSlot5.henchUserData.Name);
            }
            if (scriptHenchSlot6.henchUserData != null)
            {
                materialHenchName = string.Format("{0};{1}", materialHenchName, scriptHenchSlot6.henchUserData.Name);
            }
            // The cost is read back from the label rather than worked out again, so analytics
            // records the figure that SetCost last displayed.
            int cost = Convert.ToInt32(LabelCost.text);

            AnalyticsManager.Singleton.TrackEventForReliance("Fusion", new string[]{henchFusionBase.Name, materialHenchName}, AnalyticsManager.RGACURRENCY.COIN, cost.ToString(), UserDataTable.Singleton.Player.Coins.ToString());
            
            FuseResult fuseResult = (FuseResult)(UIWindow.GetUIWindowWithName("FuseResult"));
            // The last argument is true when the real gain beats the displayed estimate. For
            // example, a label of 120 with Exp going from 500 to 650 gives a gain of 150, and 150
            // > 120 gives true.
            fuseResult.SetInfo(basicHench, GetAllMaterials(),
                               myLevelBeforeFuse, myExpBeforeFuse, myExpStartFromZeroBeforeFuse, myEndExpStartFromZeroBeforeFuse,
                               int.Parse(LabelEXPGaining.text) < (basicHench.Exp - myExpBeforeFuse));

            // The hench view and the HUD are closed before this window hands over to FuseResult.
            UIHenchView.Singleton.Close();
            UIHUD.Singleton.Close();
            UIWindow.SwitchWindows(myWindow, fuseResult);

            UIWindow.CloseNetworkBlock();
            myIsWaitingNetwork = false;
        }
    }

    /// <summary>
    /// The waiting flag and the network block are cleared first so the screen takes input again. A
    /// message is then chosen by result code, and any other function ID is ignored.
    /// </summary>
    public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
    {
        if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_FUSERESULT)
        {
            myIsWaitingNetwork = false;

            UIWindow.CloseNetworkBlock();

            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_COIN)
            {
                // Yes routes to OnNotEnoughCoin, which opens the coin store.
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"));
            }
            else if (resultCode == JaltaTo.RESULT_CODE.FAIL_USEDIN_OTHERTEAM)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else if (resultCode == JaltaTo.RESULT_CODE.FAIL_TRYSELL_TEAMMEMBER)
            {
                // This case and the final else both go through ShowReloadMessagebox; this one adds
                // the base hench's ID to the text.
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for FusionBaseHench ID " + henchFusionBase.ID);
            }
            else if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_HENCH)
            {
                // The localized format is filled with the base hench ID and the numeric function
                // ID.
                string msg = string.Format(LocalizeUILabel.Get("71_DESCRIPTION", "MESSAGEBOX"), henchFusionBase.ID, (int)funcID);
                UIWindow.ShowConfirmMessagebox(msg, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
    }
    #endregion

	#endregion
	
    /// <summary>
    /// Only runs Init; base.Start is not called here.
    /// </summary>
    public override void Start()
    {
        Init();
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Shows the parent object before the base open logic runs.
    /// </summary>
    public override void Open(bool waitForSetting = false)
    {
        UIWindow.ShowParentObject(gameObject, true);
        base.Open(waitForSetting);
    }
    
    /// <summary>
    /// Returns null when no window object named "UIFusion" is found; OpenUIForFuse uses the result
    /// without checking it.
    /// </summary>
    public static UIFusion GetUI_Fuse()
    {
        GameObject aUIObj = UIWindow.GetWindowGameObjectWithName("UIFusion");
        if (aUIObj != null)
        {
            return aUIObj.GetComponent<UIFusion>();
        }

        return null;
    }

    public UIWindow GetUIWindow()
    {
        return myWindow;
    }
	
    /// <summary>
    /// myWindow and the register are set once each, guarded by null checks, which hook UpdateValues
    /// to window changes and OnButtonClick to this layer's buttons. The slot lookups run again on
    /// every call.
    /// </summary>
    private void Init()
    {
        ZENTATROLogger.Log("Init()");

        if (myWindow == null)
        {
            myWindow = GetComponent<UIWindow>();
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegiter == null)
        {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
            myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
        }

        scriptHenchSlot1 = myWindow.GetUIButton("button_henchSlot_Hench1").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot2 = myWindow.GetUIButton("button_henchSlot_Hench2").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot3 = myWindow.GetUIButton("button_henchSlot_Hench3").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot4 = myWindow.GetUIButton("button_henchSlot_Hench4").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot5 = myWindow.GetUIButton("button_henchSlot_Hench5").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot6 = myWindow.GetUIButton("button_henchSlot_Hench6").GetComponent<UIButtonHenchSlot>();

    }

    /// <summary>
    /// The Escape key, which is the Android back button, is ignored while a fuse request is
    /// pending.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (myIsWaitingNetwork)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
        {
            if (MainTutorialManager.IsOkToUseAndroidBackButton)
            {
                // Sends the HUD's back button through OnButtonClick, so the back branch clears the
                // base, the slots and the selector.
                OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
            }
            else
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
        }
    }

    /// <summary>
    /// isOpening is true when the window opens and false when it closes. On opening, the base hench
    /// panel is shown if a base hench exists; then either a full reset happens or cost and
    /// experience are worked out again from the current slots.
    /// </summary>
    private void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            if (henchFusionBase != null)
            {
                ZENTATROLogger.Log("henchFusionBase" + henchFusionBase);
                UIWindow.ShowParentObject(ParentHenchBasicInfo, true);
                UIWindow.ShowParentObject(ParentNoHenchInfo, false);
                this.GetComponentInChildren<UIBasicHenchInfo>().SetInfo(myWindow, henchFusionBase);
            }

            if (ToReInit)
            {
                ResetInfo_FuseHench_CandidateID();
                ResetAllMaterials();
                this.ResetInfo();
                ToReInit = false;
            }
            else
            {
                // Collects the filled slots in order 1 to 6, the same way GetAllMaterials does.
                List<HenchUserData> materials = new List<HenchUserData>();
                if (scriptHenchSlot1.henchUserData != null)
                {
                    materials.Add(scriptHenchSlot1.henchUserData);
                }
                if (scriptHenchSlot2.henchUserData != null)
                {
                    materials.Add(scriptHenchSlot2.henchUserData);
                }
                if (scriptHenchSlot3.henchUserData != null)
                {
                    materials.Add(scriptHenchSlot3.henchUserData);
                }
                if (scriptHenchSlot4.henchUserData != null)
                {
                    materials.Add(scriptHenchSlot4.henchUserData);
                }
                if (scriptHenchSlot5.henchUserData != null)
                {
                    materials.Add(scriptHenchSlot5.henchUserData);
                }
                if (scriptHenchSlot6.henchUserData != null)
                {
                    materials.Add(scriptHenchSlot6.henchUserData);
                }


                UpdateFusionResult(henchFusionBase, materials.ToArray());

            }


            // Slot 1's button is disabled on every opening; SetMaterialHenchSlot disables all six.
            scriptHenchSlot1.ButtonHench.isEnabled = false;
            
            UIHUD.GetUI_HUDMain().ShowButtons( true, true, false );
        }
        else
        {
            // On closing, the labels go back to "-" and the base info panel is cleared.
            // henchFusionBase and the slots are kept, so a later opening without ToReInit works
            // out the result again from them.
            StopAllCoroutines();
            ResetInfo();
            myWindow.GetComponentInChildren<UIBasicHenchInfo>().ResetInfo();
        }
    }
    
    /// <summary>
    /// With no base hench or no materials the labels keep their previous text. Otherwise the cost
    /// depends on the base hench and the material count, and the experience is looked up in
    /// RankFusionDataTable.
    /// </summary>
    private void UpdateFusionResult(HenchUserData target, HenchUserData[] materials)
    {
        if (target == null || materials == null || materials.Length <= 0)
        {
            return;
        }
        
        SetCost(CoinType.Basic, RankFusionDataTable.GetCost(target, materials.Length));
        SetResult(RankFusionDataTable.CalculateHenchExp(target, materials));
    }

    /// <summary>
    /// Ignored while the window is closed, a request is pending or the store is open. The tutorial
    /// manager, when present, can also reject the click.
    /// </summary>
    private void OnButtonClick(UIButton button)
    {
        if (!myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened)
        {
            return;
        }

        if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
        {
            return;
        }

        UIWindow destWindow = null;

        if (button == myWindow.GetUIButton("button_SwapFusionBaseHench"))
        {
            // Switches to the stable in FOR_FUSE mode so a different base hench can be picked.
            UIStable.Singleton.SetInfo(UIStable.UIStableFor.FOR_FUSE);
            UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.FUSETOSTABLE_VIEW;
            UIWindow.SwitchWindows(this, UIStable.Singleton);
        }
        else if (button == myWindow.GetUIButton("button_selectHenches"))
        {
            ZENTATROLogger.Log("button_selectHenches");
            ZENTATROLogger.Log(Convert.ToString(henchFusionBase));

            // Materials can only be chosen once a base hench is set.
            if (henchFusionBase == null)
            {
                return;
            }
            
            destWindow = UIWindow.GetUIWindowWithName("UIFuseHenchSelector");

            if (destWindow == null)
            {
                return;
            }

            previousSelectedSlot = UIStable.UIStableFor.FOR_FUSE;
            UIMultipleHenchSelector script = destWindow.GetComponent<UIMultipleHenchSelector>();
            // The selector gets the base hench and FUSE mode before the window switch.
            script.SetInfo(henchFusionBase, UIMultipleHenchSelector.UISelectorFor.FUSE);

            UIWindow.SwitchWindows(myWindow, destWindow);
            UIHUD.GetUI_HUDMain().ShowButtons( true, true, false );
        }
        else if (button == myWindow.GetUIButton("button_fuse"))
        {
            if (henchFusionBase == null)
            {
                return;
            }

            // Does nothing unless at least one slot is filled.
            if (HasSelectedFuseMaterial())
            {
                // Any material of RARE or higher needs confirmation first. The coin check and
                // the request then move to OnMessageboxRareHenchButtonClicked.
                if (ContainsMaterialHenchAboveRarity(HenchData.HenchRarity.RARE) == true)
                {
                    UIWindow.ShowMessagebox(LocalizeUILabel.Get("46_DESCRIPTION", "MESSAGEBOX"), this.OnMessageboxRareHenchButtonClicked, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"), true);
                }
                else
                {
                    // The coin check here runs against the client's coin count; the request can
                    // still fail on the server with FAIL_NOTENOUGH_COIN, which OnFailedCall
                    // handles.
                    List<HenchUserData> materials = new List<HenchUserData>(GetAllMaterials());

                    int cost = RankFusionDataTable.GetCost(henchFusionBase, materials.Count);

                    if (cost > UserDataTable.Singleton.Player.Coins)
                    {
                        UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
                    }
                    else
                    {
                        // The snapshot must be taken before the request, because the success
                        // callback compares the updated hench against it.
                        RecordHenchLevelBeforeFuse(henchFusionBase);

                        if (MainTutorialManager.Singleton != null)
                        {
                            MainTutorialManager.Singleton.OnRequestFusionMixEvolve(henchFusionBase, materials.ToArray());
                        }

                        // The flag and the network block are set before sending, so the callback
                        // can clear them whenever it arrives.
                        myIsWaitingNetwork = true;
                        UIWindow.OpenNetworkBlock();
                        JaltaTo.ClientNetwork.REQUEST_FUSERESULT(this, henchFusionBase, materials.ToArray());
                    }
                }
            }
        }
        else if (button == UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_townMap") ||
                 button == UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_back"))
        {
            // Town map and back both clear the base hench, the slots and the selector's selection
            // before closing. Back also switches the screen to HenchCampus and opens the campus
            // UIs.
            ResetBaseHench();
            ResetAllMaterials();

            if (UIHUD.Singleton != null && button == UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_back"))
            {
                ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
                UIHUD.Singleton.ShowButtons(true, false, true);

				UIHUD.OpenUIsForCampus();
            }

            ((UIMultipleHenchSelector)UIWindow.GetUIWindowWithName("UIFuseHenchSelector")).ClearSelectedHenchs();
            
            myWindow.Close();
        }
    }

    /// <summary>
    /// Runs after the rare-material prompt. On yes it repeats the coin check and sends the request;
    /// on no nothing happens. Only myIsWaitingNetwork is set before the request, which blocks
    /// clicks and the back key until a callback clears it.
    /// </summary>
    private void OnMessageboxRareHenchButtonClicked(bool isYes)
    {
        if (isYes)
        {
            HenchUserData[] materials = GetAllMaterials();

            int cost = RankFusionDataTable.GetCost(henchFusionBase, materials.Length);

            if (cost > UserDataTable.Singleton.Player.Coins)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
            }
            else
            {
                RecordHenchLevelBeforeFuse(henchFusionBase);

                myIsWaitingNetwork = true;
                JaltaTo.ClientNetwork.REQUEST_FUSERESULT(this, henchFusionBase, materials);
            }
        }
    }

    /// <summary>
    /// Yes opens the store on the coin tab; no just closes the prompt.
    /// </summary>
    private void OnNotEnoughCoin(bool isYes)
    {
        if (isYes)
        {
            UIStore.OpenUIForStore(UIStore.TransactionType.COIN);
        }
    }    

    /// <summary>
    /// Labels are not refreshed here; the next UpdateValues on opening does that. data must be
    /// non-null, because its Name is logged.
    /// </summary>
    public void SetBaseHenchForFusion(HenchUserData data)
    {
        henchFusionBase = data;
        ZENTATROLogger.Log(henchFusionBase.Name);
        ZENTATROLogger.Log(henchFusionBase.ToString());
    }

    /// <summary>
    /// Index 0 to 5 maps to slots 1 to 6, and null empties that slot. Any other index changes no
    /// slot but still disables all six buttons.
    /// </summary>
    public void SetMaterialHenchSlot(int slotIndex, HenchUserData data)
    {
        ZENTATROLogger.Log("SetMaterialHenchSlot");
        switch (slotIndex)
        {
            case 0:
            {
                if (data != null)
                {
                    scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.IsFilled, data);
                }
                else
                {
                    scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.IsEmpty);
                }

                break;
            }
            case 1:
            {
                if (data != null)
                {
                    scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.IsFilled, data);
                }
                else
                {
                    scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.IsEmpty);
                }
                
                break;
            }
            case 2:
            {
                if (data != null)
                {
                    scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.IsFilled, data);
                }
                else
                {
                    scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.IsEmpty);
                }

                break;
            }
            case 3:
            {
                if (data != null)
                {
                    scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.IsFilled, data);
                }
                else
                {
                    scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.IsEmpty);
                }

                break;
            }
            case 4:
            {
                if (data != null)
                {
                    scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.IsFilled, data);
                }
                else
                {
                    scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.IsEmpty);
                }

                break;
            }
            case 5:
            {
                if (data != null)
                {
                    scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.IsFilled, data);
                }
                else
                {
                    scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.IsEmpty);
                }

                break;
            }
        }

        scriptHenchSlot1.ButtonHench.isEnabled = false;
        scriptHenchSlot2.ButtonHench.isEnabled = false;
        scriptHenchSlot3.ButtonHench.isEnabled = false;
        scriptHenchSlot4.ButtonHench.isEnabled = false;
        scriptHenchSlot5.ButtonHench.isEnabled = false;
        scriptHenchSlot6.ButtonHench.isEnabled = false;
    }

    /// <summary>
    /// Returns null for an empty slot or for any slot value other than SLOT1 to SLOT6.
    /// </summary>
    public HenchUserData GetHenchSlot(HenchSlot slot)
    {
        HenchUserData hench = null;
        switch (slot)
        {
            case HenchSlot.SLOT1:
                hench = scriptHenchSlot1.henchUserData;
                break;
            case HenchSlot.SLOT2:
                hench = scriptHenchSlot2.henchUserData;
                break;
            case HenchSlot.SLOT3:
                hench = scriptHenchSlot3.henchUserData;
                break;
            case HenchSlot.SLOT4:
                hench = scriptHenchSlot4.henchUserData;
                break;
            case HenchSlot.SLOT5:
                hench = scriptHenchSlot5.henchUserData;
                break;
            case HenchSlot.SLOT6:
                hench = scriptHenchSlot6.henchUserData;
                break;
        }
        return hench;
    }

    /// <summary>
    /// Compares only against the base hench, by ID; materials are not checked. data must be
    /// non-null whenever a base hench is set.
    /// </summary>
    public bool FuseContainsHench(HenchUserData data)
    {
        if (henchFusionBase != null &&
            henchFusionBase.ID == data.ID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True if any of the six slots holds a hench.
    /// </summary>
    public bool HasSelectedFuseMaterial()
    {
        return (
            scriptHenchSlot1.henchUserData != null || 
            scriptHenchSlot2.henchUserData != null || 
            scriptHenchSlot3.henchUserData != null || 
            scriptHenchSlot4.henchUserData != null || 
            scriptHenchSlot5.henchUserData != null || 
            scriptHenchSlot6.henchUserData != null);
    }

    private void RecordHenchLevelBeforeFuse(HenchUserData baseHench)
    {
        myLevelBeforeFuse = baseHench.Level;
        myExpBeforeFuse = baseHench.Exp;
        myExpStartFromZeroBeforeFuse = baseHench.ExpStartFromZero;
        myEndExpStartFromZeroBeforeFuse = baseHench.EndExpStartFromZero;
    }

    /// <summary>
    /// Builds a new array on each call, in slot order, skipping empty slots. For example, slots 2
    /// and 5 filled give a length of 2, with slot 2's hench first.
    /// </summary>
    public HenchUserData[] GetAllMaterials()
    {
        List<HenchUserData> allMaterials = new List<HenchUserData>();
        if (scriptHenchSlot1.henchUserData != null)
        {
            allMaterials.Add(scriptHenchSlot1.henchUserData);
        }
        if (scriptHenchSlot2.henchUserData != null)
        {
            allMaterials.Add(scriptHenchSlot2.henchUserData);
        }
        if (scriptHenchSlot3.henchUserData != null)
        {
            allMaterials.Add(scriptHenchSlot3.henchUserData);
        }
        if (scriptHenchSlot4.henchUserData != null)
        {
            allMaterials.Add(scriptHenchSlot4.henchUserData);
        }
        if (scriptHenchSlot5.henchUserData != null)
        {
            allMaterials.Add(scriptHenchSlot5.henchUserData);
        }
        if (scriptHenchSlot6.henchUserData != null)
        {
            allMaterials.Add(scriptHenchSlot6.henchUserData);
        }
        return allMaterials.ToArray();
    }

    /// <summary>
    /// Empties every slot but leaves the cost and experience labels as they are.
    /// </summary>
    public void ResetAllMaterials()
    {
        scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.IsEmpty);
    }

    /// <summary>
    /// Uses &gt;=, so a material of exactly the given rarity counts. This relies on the enum's
    /// order, from lowest to highest rarity.
    /// </summary>
    private bool ContainsMaterialHenchAboveRarity(HenchData.HenchRarity rarity)
    {
        if (scriptHenchSlot1.henchUserData != null && scriptHenchSlot1.henchUserData.Rarity >= rarity)
        {
            return true;
        }

        if (scriptHenchSlot2.henchUserData != null && scriptHenchSlot2.henchUserData.Rarity >= rarity)
        {
            return true;
        }

        if (scriptHenchSlot3.henchUserData != null && scriptHenchSlot3.henchUserData.Rarity >= rarity)
        {
            return true;
        }

        if (scriptHenchSlot4.henchUserData != null && scriptHenchSlot4.henchUserData.Rarity >= rarity)
        {
            return true;
        }

        if (scriptHenchSlot5.henchUserData != null && scriptHenchSlot5.henchUserData.Rarity >= rarity)
        {
            return true;
        }

        if (scriptHenchSlot6.henchUserData != null && scriptHenchSlot6.henchUserData.Rarity >= rarity)
        {
            return true;
        }

        return false;
    }

    public void ResetInfo_FuseHench_CandidateID()
    {
        fuseHench_candidateID = string.Empty;
    }

    /// <summary>
    /// Basic shows the coin icon and any other type shows the gem icon. Either way the number is
    /// written as plain digits.
    /// </summary>
    public void SetCost(CoinType type, int costCoin)
    {
        if (type == CoinType.Basic)
        {
            SpriteCost.spriteName = "icon_coin";
        }
        else
        {
            SpriteCost.spriteName = "icon_gem";
        }
        LabelCost.text = costCoin.ToString();
    }

    public void SetResult(int gainingExp)
    {
        LabelEXPGaining.text = gainingExp.ToString();
    }

    public void ResetBaseHench()
    {
        henchFusionBase = null;
    }

    /// <summary>
    /// Puts "-" placeholders in both labels.
    /// </summary>
    public void ResetInfo()
    {
        ZENTATROLogger.Log("ResetInfo");
        LabelCost.text = "-";
        LabelEXPGaining.text = "-";
    }

    /// <summary>
    /// Does not open this window itself. It opens the stable in FOR_FUSE_START mode and sets
    /// ToReInit, so this window starts empty when it next opens. The navigation, sidebar and quest
    /// arrow are closed whenever they exist.
    /// </summary>
    public static void OpenUIForFuse()
    {
        GetUI_Fuse().ToReInit = true;

        UIStable.Singleton.SetInfo( UIStable.UIStableFor.FOR_FUSE_START );
        UIStable.Singleton.Open(true);

        // If the hench view is closed it opens in the stable view; if it is already open, only its
        // view kind changes.
        if (!UIHenchView.Singleton.IsOpened)
        {
            UIHenchView.Singleton.OpenWithChangeView = UIHenchView.HenchViewKind.STABLE_VIEW;
            UIHenchView.Singleton.Open(true);
        }
        else
        {
            UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
        }
        
        if (UIHUD.GetUI_HUDMain() != null)
        {
            UIHUD.GetUI_HUDMain().ShowButtons( true, true, false );
        }

        if (UINavigation.Singleton != null)
        {
            UINavigation.Singleton.Close();
        }
		
		if(UIWindow.GetUIWindowWithName("UISidebar")!=null)
		{
			UIWindow.GetUIWindowWithName("UISidebar").Close();
		}
		
		if (UIWindow.GetUIWindowWithName("UIQuestArrow") != null)
		{
			UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
		}
    }
}
