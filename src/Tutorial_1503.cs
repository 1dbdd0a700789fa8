/*
 * Runs a scripted walkthrough of random mixing as a chain of FSM states, and each state moves the
 * shared MainTutorialManager on by name through FSMManager.SetState. The start state adds two
 * temporary creature records with IDs "2" and "3" and credits the mix cost in coins. State 08
 * debits that cost and removes both records once the server confirms the minigame result. States
 * poll in ExecuteState against the manager's PassedTime, wait for dialog callbacks, and react to
 * clicks through OnGUIEvent and to server replies through OnNetworkEvent. StringParam carries the
 * first pick's ID from step 01 to 02, and ObjectParam carries the mix result from 08 to 09; event
 * blocks and highlights opened in one state are closed in a later one.
 */
using UnityEngine;
using JaltaTo;
using FiniteStateMachine;

/// <summary>
/// 메인 퀘스트 중 ID가 1503 퀘스트 수행과 관련된 FSM class의 모음  
/// </summary>
public class Tutorial_1503
{
    private const float DELAY_TO_SHOW_DIALOG = 1f;


    /// <summary>
    /// 랜덤 합성용 헨치를 추가하고 랜덤 합성 화면을 염
    /// </summary>
    public class Tutorial_1503_Start : EmptyState
    {
        MainTutorialManager myTutorial = null;

        public override void StartState(object client)
        {
            // The FSM passes the manager as the client object; any other type makes this cast
            // throw InvalidCastException.
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // 헨치 추가
            HenchUserData[] datas = HenchUserDataTable.Singleton.GetAll().ToArray();

            // 합성 가능한 헨치들 추가
            HenchUserData data1 = datas[0].Clone();
            // The Clone above indexes datas[0], so at least one creature record must already exist
            // or this throws. The fixed IDs "2" and "3" are looked up again in steps 06 and 08 and
            // removed in 08, so they must stay in sync across the file.
            data1.ID = "2";
            data1.HenchID = "1001";
            data1.Race = HenchData.HenchRace.INVALID;
            data1.Rarity = HenchData.HenchRarity.UNCOMMON;
            HenchUserDataTable.Singleton.Add(data1.ID, data1);

            // With only one existing record, both clones are made from datas[0].
            HenchUserData data2 = ((datas.Length > 1) ? datas[1] : datas[0]).Clone();
            data2.ID = "3";
            data2.HenchID = "1001";
            data2.Race = HenchData.HenchRace.INVALID;
            data2.Rarity = HenchData.HenchRarity.UNCOMMON;
            HenchUserDataTable.Singleton.Add(data2.ID, data2);
            HenchUserDataTable.Singleton.SortKeyList();

            // The cost read from the two planted records is credited now and subtracted in step 08
            // after the server confirms, so the balance ends where it started. For example, a
            // CostCoins of 500 first takes 1,000 coins to 1,500, and step 08 brings it back to
            // 1,000.
            HenchMixingRateData mixingRateData = HenchMixingRateDataTable.Singleton.GetMixingRateData(HenchUserDataTable.Singleton.Find("2"), HenchUserDataTable.Singleton.Find("3"));

            UserDataTable.Singleton.Player.Coins += mixingRateData.CostCoins;
            // Listeners are told about the new coin total only if any are subscribed; calling a
            // null delegate would throw.
            if (UserDataTable.Singleton.Player.OnUpateUserData != null)
            {
                UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
            }

            UIRandomMix.OpenUIForRandomMix();
            ScreenManager.Singleton.changeScreen(ScreenManager.Screen.RandomMix, null, true);

            // This switches straight to the first selection step; that state's StartState runs
            // inside this call, before the flag below is cleared.
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_01");
            myTutorial.IsStartingInterativeTutorial = false;
        }
    }
    /// <summary>
    /// 첫 번째 재료 헨치를 선택함
    /// </summary>
    public class Tutorial_1503_01 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        UIStable myStable = null;
        HenchUserData myTargetHench = null;
        UIToggle myTargetCheckbox = null;
        /// <summary>
        /// myFocused also means "don't poll". It is true while the dialog is open or after the
        /// highlight is placed, and false only between EndOfDialog and finding the checkbox.
        /// </summary>
        bool myFocused = false;
        bool myIsFinishedDialog = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            var allHench = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray();

            for (int i = 0; i < allHench.Length; ++i)
            {
                // Picks the first creature that is rarity RARE or lower and not on a team. Its ID is
                // kept in StringParam so the second step can skip it.
                if (allHench[i].Rarity > HenchData.HenchRarity.RARE || true == HenchTeamDataTable.Singleton.IsMemberOfTeam(allHench[i]))
                {
                    continue;
                }
                myTargetHench = allHench[i];
                myTutorial.StringParam = myTargetHench.ID;
                break;
            }

            myStable = UIStable.Singleton;

            // When no creature qualifies, no dialog opens and myIsFinishedDialog stays false.
            // OnGUIEvent then rejects every click, so the flow stays in this step.
            if (null == myTargetHench)
            {
                ZENTATROLogger.Log("Can't find hench that can be the first material for random mix", ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;
                return;
            }

            // Setting this before opening the dialog keeps ExecuteState from searching while the
            // dialog is up; EndOfDialog clears it to start the search.
            myFocused = true;
            myIsFinishedDialog = false;
            var tutorialDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
            tutorialDialog.Open(new string[] { "TUTORIAL_QUEST_1503_01" }, new bool[1] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true, false);
        }

        public override void ExecuteState(object client)
        {
            // The grid is searched only after PassedTime passes 0.1 since the last reset. A failed
            // search resets it, so lookups repeat at that interval until the item appears.
            if (!myFocused && myTutorial.PassedTime > 0.1f)
            {
                string[] splitedKeyword = null;
                // 해당하는 헨치 이미지 찾기
                foreach (Transform item in myStable.GridHenchList.transform)
                {
                    // Item names are split on '_' and the third piece is compared with the
                    // creature ID. For example "a_b_2" gives ["a","b","2"], which matches ID "2".
                    // A name with fewer than two underscores throws IndexOutOfRangeException.
                    splitedKeyword = item.name.Split('_');
                    if (splitedKeyword[2].Equals(myTargetHench.ID))
                    {
                        myTargetCheckbox = myStable.GetUICheckbox(item.name);
                        break;
                    }
                }

                // The grid item may not exist yet, so the timer restarts and the next ExecuteState
                // tries again.
                if (null == myTargetCheckbox)
                {
                    myTutorial.PassedTime = 0f;
                    return;
                }

                // 헨치 이미지의 DragScrollView 기능을 잠시 끔
                myTargetCheckbox.GetComponent<UIDragScrollView>().enabled = false;

                // Focus and arrow are placed by window name and control name, not by object
                // reference.
                UITutorialFocus.ShowFocus(myStable.name, myTargetCheckbox.name);
                UITutorialArrow.ShowArrow(myStable.name, myTargetCheckbox.name);

                // Polling stops here, so the highlight is shown only once.
                myFocused = true;
            }
        }

        /// <summary>
        /// Leaving this step clears the highlight. Tutorial_1503_02 closes the event block only
        /// after placing its own highlight, so input stays blocked between the two.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();

            // 재료 헨치가 선택되면 이벤트 블록 창을 강제로 띄움
            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // The exact type comparisons reject subclasses of UIStable or UIToggle. A null sender
            // or param would throw here.
            if (typeof(UIStable) != sender.GetType() ||
                typeof(UIToggle) != param.GetType() ||
                false == UIHenchView.Singleton.CanGetInput ||
                false == myIsFinishedDialog)
            {
                return false;
            }

            UIToggle checkbox = (UIToggle)param;

            if (checkbox == myTargetCheckbox)
            {
                // Only checking the target advances the flow; unchecking it, or checking any other
                // creature, is ignored.
                if (true == checkbox.value)
                {
                    FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_02");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Callback from the tutorial dialog: it enables clicks and starts the grid search on the
        /// next ExecuteState.
        /// </summary>
        public void EndOfDialog()
        {
            myIsFinishedDialog = true;
            myFocused = false;
        }
    }
    /// <summary>
    /// 두 번째 재료 헨치를 선택함
    /// </summary>
    public class Tutorial_1503_02 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        UIStable myStable = null;
        HenchUserData myTargetHench = null;
        UIToggle myTargetCheckbox = null;
        bool myFocused = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            var allHench = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray();

            for (int i = 0; i < allHench.Length; ++i)
            {
                // This is the same filter as step 01, plus the creature whose ID step 01 left in
                // StringParam, so the two materials are always different records.
                if (allHench[i].Rarity > HenchData.HenchRarity.RARE ||
                    true == HenchTeamDataTable.Singleton.IsMemberOfTeam(allHench[i]) ||
                    true == myTutorial.StringParam.Equals(allHench[i].ID))
                {
                    continue;
                }
                myTargetHench = allHench[i];
                break;
            }

            myStable = UIStable.Singleton;

            if (null == myTargetHench)
            {
                ZENTATROLogger.Log("CanCan't find hench that can be the second material for random mix", ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;
                return;
            }

            // No dialog is shown in this step, so polling for the checkbox starts once PassedTime
            // passes 0.1.
            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (!myFocused && myTutorial.PassedTime > 0.1f)
            {
                string[] splitedKeyword = null;
                // 해당하는 헨치 이미지 찾기
                foreach (Transform item in myStable.GridHenchList.transform)
                {
                    splitedKeyword = item.name.Split('_');
                    if (splitedKeyword[2].Equals(myTargetHench.ID))
                    {
                        myTargetCheckbox = myStable.GetUICheckbox(item.name);
                        break;
                    }
                }

                if (null == myTargetCheckbox)
                {
                    myTutorial.PassedTime = 0f;
                    return;
                }

                // 헨치 이미지의 DragScrollView 기능을 잠시 끔
                myTargetCheckbox.GetComponent<UIDragScrollView>().enabled = false;

                UITutorialFocus.ShowFocus(myStable.name, myTargetCheckbox.name);
                UITutorialArrow.ShowArrow(myStable.name, myTargetCheckbox.name);

                // 헨치를 선택할 수 있도록 이벤트 블록을 닫음
                UIWindow.CloseEventBlock();

                myFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // This step gates on myFocused rather than on a dialog flag, so clicks count only
            // after the highlight is placed and the event block is lifted.
            if (typeof(UIStable) != sender.GetType() ||
                typeof(UIToggle) != param.GetType() ||
                false == UIHenchView.Singleton.CanGetInput || 
                false == myFocused)
            {
                return false;
            }

            UIToggle checkbox = (UIToggle)param;

            if (checkbox == myTargetCheckbox)
            {
                if (true == checkbox.value)
                {
                    FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_03");
                    return true;
                }
            }

            return false;
        }
    }
    /// <summary>
    /// Select Hench 버튼을 누를 시까지
    /// </summary>
    public class Tutorial_1503_03 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        UIRandomMix myRandomMix = null;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myRandomMix = UIRandomMix.GetUI_RandomMix();

            // Highlights the select button in the stable window; the button is addressed by name.
            UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
            UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");
            myTutorial.PassedTime = 0f;
        }

        public override void ExecuteState(object client)
        {
            // About every 0.5 of PassedTime, this checks whether the random-mix window has opened.
            // The transition happens here, not in the click handler.
            if (myTutorial.PassedTime > 0.5f)
            {
                if (true == myRandomMix.IsOpened)
                {
                    FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_04");
                }

                // The timer is reset whether or not the window is open, so the check repeats at
                // the same interval.
                myTutorial.PassedTime = 0f;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if (typeof(UIStable) != sender.GetType() ||
                typeof(UIButton) != param.GetType())
            {
                return false;
            }

            UIButton button = (UIButton)param;

            // The click only clears the highlight and blocks input until ExecuteState sees the
            // random-mix window open.
            if (button == UIStable.Singleton.GetUIButton("button_henchInfoSelectHench"))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                UIWindow.OpenEventBlock();
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Buy mixing aids 버튼을 누를 시까지
    /// </summary>
    public class Tutorial_1503_04 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        UIRandomMix myRandomMix = null;
        bool myFocused = false;
        bool myIsFinishedDialog = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myRandomMix = UIRandomMix.GetUI_RandomMix();
            myFocused = false;
            myIsFinishedDialog = false;
            myTutorial.PassedTime = 0f;
        }

        public override void ExecuteState(object client)
        {
            // This waits for the random-mix window. It then highlights the aid button, lifts the
            // event block and opens a two-page dialog, all once, because myFocused stops the
            // repeat.
            if (!myFocused && true == myRandomMix.IsOpened)
            {
                UITutorialFocus.ShowFocus(myRandomMix.name, "button_buymixingaids");
                UITutorialArrow.ShowArrow(myRandomMix.name, "button_buymixingaids");

                UIWindow.CloseEventBlock();
                myFocused = true;
                var tutorialDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
                tutorialDialog.Open(
                    new string[] { "TUTORIAL_QUEST_1503_02", "TUTORIAL_QUEST_1503_03" },
                    new bool[] { true, false },
                    UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                    OnEndOfDialog,
                    false,
                    false);
            }
        }

        /// <summary>
        /// Input stays blocked after leaving; step 05 lifts the block when its popup is
        /// highlighted, or step 06 does so when its slot machine finishes.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();
            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Clicks are ignored until OnEndOfDialog has run, even though the highlight and
            // unblocked input appear before the dialog closes.
            if (typeof(UIButton) != param.GetType() ||
                typeof(UIRandomMix) != sender.GetType() ||
                false == myIsFinishedDialog)
            {
                return false;
            }

            UIButton button = (UIButton)param;

            // After switching, this still returns false, unlike the selection steps, so the click
            // is reported as not consumed.
            if (button == myRandomMix.GetUIButton("button_buymixingaids"))
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_05");
            }

            return false;
        }

        public void OnEndOfDialog()
        {
            myIsFinishedDialog = true;
        }
    }
    /// <summary>
    /// Random mixing aid purchase 팝업창에서 Yes 버튼을 누름
    /// </summary>
    public class Tutorial_1503_05 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        UIRandomMix myRandomMix = null;
        UIMessagebox myMessagebox = null;
        bool myFocused = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myRandomMix = UIRandomMix.GetUI_RandomMix();

            // A player who already holds the random-mix aid skips the purchase popup, and step 06
            // starts inside this call.
            if (PurchasedRandomAid)
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_06");
                return;
            }
            else
            {
                // A positive coin price selects coins; otherwise the gem price is used. For
                // example, a coin price of 0 and a gem price of 10 give the gem icon and a Yes
                // label formatted with 10.
                var isCoin = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX) > 0;
                var price = isCoin ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_RANDMIX);

                // 팝업 창 열기
                (UIWindow.GetUIWindowWithName("UIMessagebox") as UIMessagebox).CloseByChoosingNo = false;
                // OnPurchaseAid is the popup's callback, and the Yes label embeds the price.
                UIWindow.ShowMessagebox(
                    LocalizeUILabel.Get("42_DESCRIPTION", "MESSAGEBOX"),
                    isCoin ? "icon_coinBig" : "icon_gemBig",
                    OnPurchaseAid,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                    string.Format(LocalizeUILabel.Get("42_YES", "MESSAGEBOX"), price),
                    LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));

                // The popup window is kept so ExecuteState can wait for it to report IsOpened.
                myMessagebox = UIWindow.GetUIWindowWithName("UIMessagebox") as UIMessagebox;
                myFocused = false;
                myTutorial.PassedTime = 0f;
            }
        }

        public override void ExecuteState(object client)
        {
            // After the popup is open and 0.4 has passed, the Yes button is highlighted and input
            // is unblocked, once.
            if (false == myFocused && true == myMessagebox.IsOpened && myTutorial.PassedTime > 0.4f)
            {
                UITutorialFocus.ShowFocus("UIMessagebox", "button_yeswithimage");
                UITutorialArrow.ShowArrow("UIMessagebox", "button_yeswithimage");
                UIWindow.CloseEventBlock();
                myFocused = true;
            }
        }

        /// <summary>
        /// Clicks aren't consumed here; this step moves on through the popup callback or a purchase
        /// reply.
        /// </summary>
        public override bool OnGUIEvent(object client, object param, object sender)
        {
            return false;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
            if (typeof(MainTutorialManager.NetworkParam) != param.GetType()) { return false; }

            MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;

            // A successful aid purchase reply from the server also moves the flow to step 06.
            if (FUNC_ID.FN_ID_PURCHASE_AID == networkParam.FuncID && true == networkParam.IsSuccess)
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_06");
                return true;
            }

            return false;
        }

        public void OnPurchaseAid(bool isYes)
        {
            // Choosing Yes grants the aid locally and sends no request, and this method doesn't
            // change the state. Choosing No only shows a toast.
            if (isYes)
            {
                // 튜토리얼 진행을 위해서 로컬 datatable 데이터 수정 - 폭탄을 5발 준다
                AidData.AidFor aidFor = AidData.AidFor.AID_FOR_RANDMIX;
                UserData player = UserDataTable.Singleton.Player;
                BombData bombData = new BombData(BOMB.WARP, BOMB_LEVEL.LEVEL1, 5);

                // Writing this key makes PurchasedRandomAid true, so entering step 05 again goes
                // straight to 06.
                player.AidData[aidFor] = bombData;
                ZENTATROLogger.Log("Success to purchase aid" + aidFor);
                // The random-mix window is updated through the same path it uses for a server's
                // purchase reply.
                myRandomMix.OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_AID, player.AidData[aidFor]);
            }
            else
            {
                UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
            }
        }
    }
    /// <summary>
    /// Random mix 버튼을 누르기 전까지
    /// </summary>
    public class Tutorial_1503_06 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        UIRandomMix myRandomMix = null;
        bool myFocused = false;

        /// <summary>
        /// Input is blocked and highlights are cleared while the slot machine runs; ExecuteState
        /// lifts the block when it completes.
        /// </summary>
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
            // 슬롯머신이 완전히 돌아가면 Focus, Arrow를 띄움
            if (!myFocused && true == myRandomMix.IsOpened && true == myRandomMix.slotMachine.isCompelete)
            {
                UITutorialFocus.ShowFocus(myRandomMix.name, "button_randommix");
                UITutorialArrow.ShowArrow(myRandomMix.name, "button_randommix");
                UIWindow.CloseEventBlock();
                myFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if (typeof(UIButton) != param.GetType() ||
                typeof(UIRandomMix) != sender.GetType() ||
                false == myFocused)
            {
                return false;
            }

            UIButton button = (UIButton)param;

            if (button == myRandomMix.GetUIButton("button_randommix"))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                UIWindow.OpenNetworkBlock();

                // No request is sent. The window gets a start result built from records "2" and
                // "3", the ones planted by the start state, which may differ from the creatures
                // picked in steps 01 and 02.
                myRandomMix.OnSuccessfulCall(FUNC_ID.FN_ID_START_RANDOMMIX, new HenchUserData[2] { HenchUserDataTable.Singleton.Find("2"), HenchUserDataTable.Singleton.Find("3") });
                // The network block opened above is closed by step 07 once the minigame exists.
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_07");
            }

            return false;
        }
    }
    /// <summary>
    /// Random mix 미니겜 설명
    /// </summary>
    public class Tutorial_1503_07 : EmptyState
    {
        MainTutorialManager myTutorial = null;
        GameObject myRandomMixGameRoot = null;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            // Clearing the root restarts the wait, so the explanation runs once each time this
            // state is entered.
            myRandomMixGameRoot = null;
        }

        public override void ExecuteState(object client)
        {
            // 미니겜이 완전히 Instantiate 될 때까지 기다림
            if (null != myRandomMixGameRoot)
            {
                return;
            }

            // The minigame is polled until it exists. Its root is then stored, which stops this
            // branch from running again, and its timer is paused for the explanation.
            if (null != UIRandomMix.GetUI_RandomMix().RandomMixingGame)
            {
                myRandomMixGameRoot = UIRandomMix.GetUI_RandomMix().RandomMixingGameRoot;
                UIRandomMix.GetUI_RandomMix().RandomMixingGame.PauseOnlyTime();

                UITutorialDialog tutorialDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
                tutorialDialog.Open(
                    new string[] { "TUTORIAL_QUEST_1009_04" },
                    new bool[] { true },
                    UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                    EndOfDialogPart1,
                    false,
                    true);

                // The timer text is found by its full hierarchy path under the minigame root; if
                // the path is missing, Find returns null and the next line throws.
                GameObject timeTextObject = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeText");
                UITutorialFocus.ShowFocus(timeTextObject.transform.position.x, timeTextObject.transform.position.y, new Vector2(2.0f, 1.0f));

                // This lifts the network block opened when the random mix button was clicked in
                // step 06.
                UIWindow.CloseNetworkBlock();
            }
        }

        /// <summary>
        /// Each dialog callback opens the next page and moves the focus. The order is timer text,
        /// then the first point on the time bar, then the second point, then the timer text again,
        /// and EndOfDialog ends the chain.
        /// </summary>
        public void EndOfDialogPart1()
        {
            UITutorialDialog tutorialDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
            tutorialDialog.Open(
                new string[] { "TUTORIAL_QUEST_1009_05" },
                new bool[] { false },
                UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                EndOfDialogPart2,
                false,
                true);

            GameObject timeTextObject = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeBar/background/first_point");
            UITutorialFocus.ShowFocus(timeTextObject.transform.position.x, timeTextObject.transform.position.y, new Vector2(1.0f, 1.0f));
        }

        public void EndOfDialogPart2()
        {
            UITutorialDialog tutorialDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
            tutorialDialog.Open(
                new string[] { "TUTORIAL_QUEST_1009_06" },
                new bool[] { true },
                UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                EndOfDialogPart3,
                false,
                true);

            GameObject timeTextObject = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeBar/background/second_point");
            UITutorialFocus.ShowFocus(timeTextObject.transform.position.x, timeTextObject.transform.position.y, new Vector2(1.0f, 1.0f));
        }

        public void EndOfDialogPart3()
        {
            UITutorialDialog tutorialDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
            tutorialDialog.Open(
                new string[] { "TUTORIAL_QUEST_1009_07" },
                new bool[] { true },
                UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                EndOfDialog,
                false,
                false);

            GameObject timeTextObject = GameObject.Find(myRandomMixGameRoot.name + "/UIPuzzleRoot/UICamera/Anchor/UI_Panel/TimeText");
            UITutorialFocus.ShowFocus(timeTextObject.transform.position.x, timeTextObject.transform.position.y, new Vector2(2.0f, 1.0f));
        }

        public void EndOfDialog()
        {
            // The state is switched before the timer resumes; step 08's StartState reads
            // RandomMixingGame from the same window.
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1503_08");
            UITutorialFocus.CloseFocus();
            UIRandomMix.GetUI_RandomMix().RandomMixingGame.ResumeOnlyTime();
        }
    }
    /// <summary>
    /// 랜덤합성 미니겜 시간 초과로 실패
    /// </summary>
    public class Tutorial_1503_08 : EmptyState
    {
        MixGame myRandomMixingGame = null;
        UIRandomMix myRandomMix = null;

        public override void StartState(object client)
        {
            myRandomMix = UIRandomMix.GetUI_RandomMix();
            myRandomMixingGame = myRandomMix.RandomMixingGame;

            // If the game is missing, this logs an error and leaves myRandomMixingGame null; this
            // state offers no other way to move on.
            if (null == myRandomMixingGame)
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
            // Any string payload pauses the minigame timer and shows a confirm box; OnEndConfirm
            // resumes the timer for either answer.
            if (typeof(string) == param.GetType())
            {
                UIRandomMix.GetUI_RandomMix().RandomMixingGame.PauseOnlyTime();

                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("27_DESCRIPTION", "MESSAGEBOX"),
                    OnEndConfirm,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                    LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else if (typeof(MainTutorialManager.FusionMixEvolveRequest) == param.GetType())
            {
                MainTutorialManager.FusionMixEvolveRequest evolveparam = (MainTutorialManager.FusionMixEvolveRequest)param;

                // The clear level is computed only when a base creature and the first material are
                // both present.
                if (null != evolveparam.BaseHench && null != evolveparam.MaterialHench[0])
                {
                    int clearflag = 0;
                    HenchMixingRateData mixdata = HenchMixingRateDataTable.Singleton.GetMixingRateData(evolveparam.BaseHench, evolveparam.MaterialHench[0]);

                    // The break count is checked against the higher goal first. With
                    // FirstGoalRuneNumber 10, SecondGoalRuneNumber 20 and 15 runes broken,
                    // clearflag becomes 1; 20 or more gives 2, and fewer than 10 leaves 0.
                    if (mixdata.SecondGoalRuneNumber <= myRandomMixingGame.nBreakRuneCount)
                    {
                        clearflag = 2;
                    }
                    else if (mixdata.FirstGoalRuneNumber <= myRandomMixingGame.nBreakRuneCount)
                    {
                        clearflag = 1;
                    }

                    ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, clearflag);

                    // The state doesn't change here; it changes when the CHECK_TUTORIAL reply
                    // arrives in OnNetworkEvent.
                    return false;
                }
            }

            return false;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
            if (typeof(MainTutorialManager.NetworkParam) != param.GetType()) { return false; }

            MainTutorialManager.NetworkParam networkparam = (MainTutorialManager.NetworkParam)param;

            if (true == networkparam.IsSuccess && FUNC_ID.FN_ID_CHECK_TUTORIAL == networkparam.FuncID)
            {
                // The cost is read while records "2" and "3" still exist, because they are removed
                // a few lines later. Subtracting it undoes the credit made in the start state.
                HenchMixingRateData mixingRateData = HenchMixingRateDataTable.Singleton.GetMixingRateData(HenchUserDataTable.Singleton.Find("2"), HenchUserDataTable.Singleton.Find("3"));
                UserDataTable.Singleton.Player.Coins -= mixingRateData.CostCoins;

                if (UserDataTable.Singleton.Player.OnUpateUserData != null)
                {
                    UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
                }

                HenchUserDataTable.Singleton.Remove("2");
                HenchUserDataTable.Singleton.Remove("3");

                // The reply payload is handed to step 09 through ObjectParam; step 09 casts it to
                // HenchUserData.
                MainTutorialManager.Singleton.ObjectParam = networkparam.Param;
                FSMManager.Singleton.SetState((MainTutorialManager)client, "Tutorial_1503_09");                
                return true;
            }

            return false;
        }

        public void OnEndConfirm(bool isYes)
        {
            UIRandomMix.GetUI_RandomMix().RandomMixingGame.ResumeOnlyTime();
        }
    }
    /// <summary>
    /// 랜덤합성 미니겜 성공
    /// </summary>
    public class Tutorial_1503_09 : EmptyState
    {

        /// <summary>
        /// This reports the mix result to quests and daily missions, then passes it to the
        /// random-mix window. The cast throws if ObjectParam holds anything other than a
        /// HenchUserData.
        /// </summary>
        public override void StartState(object client)
        {
            // 퀘스트, 데일리, 업적
            QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.FN_ID_REQUEST_RANDOMMIXRESULT, QuestData.BoolCondKind.NONE, string.Empty, new HenchUserData[] { (HenchUserData)MainTutorialManager.Singleton.ObjectParam });
            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.RANDMIX_DONE, new HenchUserData[] { (HenchUserData)MainTutorialManager.Singleton.ObjectParam });
            
           
            // UI처리를 위한 함수 호출
            UIRandomMix.GetUI_RandomMix().OnSuccessfulCall(FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT, MainTutorialManager.Singleton.ObjectParam);
            // ObjectParam is cleared after use so a later state can't read this result again.
            MainTutorialManager.Singleton.ObjectParam = null;

        }

        public override bool OnEvent(object client, object param, object sender)
        {
            if(typeof(bool) != param.GetType() || typeof(UIHenchInfo) != sender.GetType())
            {
                return false;
            }

            // 보상을 아직 받지 않았으면 퀘스트 성공 처리로 넘어감
            if(false == MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward)
            {
                // A bool event from UIHenchInfo ends the quest, but only while its reward is
                // unclaimed. Otherwise the error is logged and the flow stays in this step.
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, "Tutorial_1503_End");
            }
            else
            {
                ZENTATROLogger.Log("CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + " has been set to be received reward", ZENTATROLogger.LEVEL.ERROR);
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// True as soon as the player's aid table has the random-mix key, whatever count is stored
    /// under it.
    /// </summary>
    public static bool PurchasedRandomAid
    {
        get
        {
            return (UserDataTable.Singleton.Player.AidData.ContainsKey(AidData.AidFor.AID_FOR_RANDMIX));
        }
    }
    /// <summary>
    /// 1503 퀘스트 성공시 넘어가는 상태입니다
    /// </summary>
    public class Tutorial_1503_End : EmptyState
    {
        /// <summary>
        /// Entering this state when quest 1503's reward is already claimed only logs an error and
        /// leaves the FSM here. Otherwise it marks the quest ready for reward, opens the reward
        /// window and returns the FSM to the empty state; a missing quest record makes the next
        /// lines throw.
        /// </summary>
        public override void StartState(object client)
        {
            QuestData questdata = QuestDataTable.Singleton.Find("1503");

            if (true == questdata.GetReward)
            {
                ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
                return;
            }

            // 서버로 보낼 데이터 수정
            QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(questdata);

            // 퀘스트 창을 연다
            UIWindow quest = UIWindow.GetUIWindowWithName("UIQuestReward");
            quest.Open(true);
            
            
            // none으로 상태를 변경
            FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
        }
    }
}
