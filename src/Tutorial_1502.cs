/*
 * Runs a store tutorial that lends the player enough gems to buy a gold HENCHBOX item, guides the
 * purchase, then takes the gems back and feeds the result into quest and daily mission checks. The
 * start state adds the gems and opens the store. State 01 waits for the item's slot button and
 * highlights it. State 02 highlights the buy button, answers a single-HENCHBOX purchase event by
 * sending CHECK_TUTORIAL, and on its success builds a simulated purchase result. That object
 * travels to state 03 through MainTutorialManager.Singleton.ObjectParam, which 03 reads and clears
 * before End queues quest 1502's reward. Three states repeat the same gold icon-name search and
 * must find the same item.
 */
using UnityEngine;
using System;
using JaltaTo;
using FiniteStateMachine;

public class Tutorial_1502 {
    private const float DELAY_TO_SHOW_DIALOG = 1.0f;
        
    // store tutorial start
    public class Tutorial_1502_Start : EmptyState {
        private MainTutorialManager myTutorial;
        
        #region OVERRIDE
        public override void StartState(object client) {
            // set the tutorial
            myTutorial = (MainTutorialManager)client;

            StoreData SelectedGoldData = null;

            // Picks the first HENCHBOX item whose icon name contains "GOLD" (case-insensitive); the
            // same search is repeated in later states and must match. With no match
            // SelectedGoldData stays null and the next line throws.
            StoreData[] dataList = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHBOX);
            string ImageName = string.Empty;
            for( int i=0; i<dataList.Length; ++i ) {
                ImageName = dataList[i].IconName ;
                if(ImageName.ToUpper().Contains("GOLD")) {
                    SelectedGoldData = dataList[i];
                    break;
                }
            }

            // add tutorial gold amount
            UserDataTable.Singleton.Player.Gems += SelectedGoldData.CostGem;
            // The handler is invoked only when one is attached, so subscribers see the raised gem
            // count before the store opens.
            if( UserDataTable.Singleton.Player.OnUpateUserData != null ) {
                UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
            }
            
            UITutorialDialog uiTutorialDialog = (UITutorialDialog)(UIWindow.GetUIWindowWithName("UITutorialDialog"));
            // Closing this dialog moves to Tutorial_1502_01; the store window is opened right
            // after the dialog.
            uiTutorialDialog.Open(new string[] {"TUTORIAL_QUEST_1502_01"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, false);
            
            UIStore.OpenUIForStore(UIStore.TransactionType.HENCHES, false);
            myTutorial.IsStartingInterativeTutorial = false;
        }
        
        #endregion

        public void EndOfDialog() {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1502_01");
        }
    }
    
    // show focus around the store page
    public class Tutorial_1502_01 : EmptyState {
        private MainTutorialManager myTutorial;
        private UIStore myStore;
        /// <summary>
        /// The gold HENCHBOX item found by the same search as the start state; its DisplayOrder and
        /// ID form the slot button name.
        /// </summary>
        private StoreData myTargetData;
        /// <summary>
        /// Null until the slot button has been found and held for the delay in ExecuteState.
        /// </summary>
        private UIButton myTargetButton;
        
        private bool myFocused;
        /// <summary>
        /// Starts true, so OnGUIEvent accepts the slot press even before the second dialog closes;
        /// EndOfDialog also sets it true.
        /// </summary>
        private bool myHasShownDialog;
        #region OVERRIDE
        public override void StartState(object client) {
            // set the tutorial
            myTutorial = (MainTutorialManager)client;
            myStore = UIStore.GetUIStore();

            // With no gold match myTargetData stays null, and building the button name in
            // ExecuteState throws.
            StoreData[] dataList = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHBOX);
            string ImageName = string.Empty;
            for( int i=0; i<dataList.Length; ++i ) {
                ImageName = dataList[i].IconName ;
                if(ImageName.ToUpper().Contains("GOLD")) {
                    myTargetData = dataList[i];
                    break;
                }
            }
            
            myTutorial.PassedTime = 0.0f;
            myFocused = false;
            
            myHasShownDialog = true;
            
            myTargetButton = null;
        }
        
        public override void ExecuteState(object client) {
            if( myFocused == true ) {
                return;
            }

            // The name is "button_item_slot_" + DisplayOrder + "_" + trimmed ID. For example,
            // order 3 and ID " 42 " give "button_item_slot_3_42".
            if(myStore.IsOpened && myTargetButton == null) {
                // set button
                myTargetButton = myStore.GetUIButton("button_item_slot_"+myTargetData.DisplayOrder+"_"+myTargetData.ID.Trim());
                // The timer restarts whenever the button is missing, so the highlight waits until
                // at least 0.1 has passed since the last failed lookup.
                if(myTargetButton == null) {
                    myTutorial.PassedTime = 0.0f;
                }

                // A button found too early is dropped by the else branch and looked up again next
                // tick. If it is found at 0.05 it is retried, and a find at 0.12 focuses it.
                if( myTargetButton != null && myTutorial.PassedTime >= 0.1f) {
                    // Disabling the drag component stops drags on this button from scrolling the
                    // list away from the highlight.
                    myTargetButton.GetComponent<UIDragScrollView>().enabled = false;
                    
                    UITutorialFocus.ShowFocus(myStore.name, myTargetButton.name);
                    UITutorialArrow.ShowArrow(myStore.name, myTargetButton.name );
                    
                    UIWindow.CloseEventBlock();
                    myFocused = true;
                    
                    UITutorialDialog uiTutorialDialog = (UITutorialDialog)(UIWindow.GetUIWindowWithName("UITutorialDialog"));
                    // This dialog's close only sets myHasShownDialog; the state changes when the
                    // highlighted button is pressed.
                    uiTutorialDialog.Open(new string[] {"TUTORIAL_QUEST_1502_02"}, new bool[1], UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, false);
                }
                else {
                    myTargetButton = null;
                }
            }
        }
        
        /// <summary>
        /// Leaving the state removes the highlight and calls OpenEventBlock after the
        /// CloseEventBlock made when focusing.
        /// </summary>
        public override void EndState(object client) {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();

            UIWindow.OpenEventBlock();
        }
        
        public override bool OnGUIEvent(object client, object param, object sender) {
            if((param.GetType() != typeof(UIButton)) || (sender.GetType() != typeof(UIStore)) || myHasShownDialog == false) {
                return false;
            }
            
            // check compared button
            UIButton Param = (UIButton)param;
            // Only the highlighted slot button matches; while myTargetButton is null, no real
            // button can equal it.
            if( Param == myTargetButton ) {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1502_02");
                return true;
            }
            
            return false;
        }
        #endregion
        
        public void EndOfDialog() {
            myHasShownDialog = true;
        }
    }
    
    // wait for the store buy confirmation response
    public class Tutorial_1502_02 : EmptyState {
        private MainTutorialManager myTutorial;
        private UIStore myStore;
        /// <summary>
        /// Set once the buy button has been highlighted so ExecuteState stops checking.
        /// </summary>
        private bool myFocused;
        #region OVERRIDE
        public override void StartState(object client) {
            // set the tutorial
            myTutorial = (MainTutorialManager)client;
            myStore = UIStore.GetUIStore();
            myFocused = false;
        }
        
        public override void ExecuteState(object client) {
            if( myFocused == true ) {
                return;
            }

            // Waits until the store is open and showing its buy window, then highlights
            // button_itembuy_min.
            if(myStore.IsOpened && myStore.IsBuyWindow) {
                UITutorialFocus.ShowFocus(myStore.name, "button_itembuy_min");
                UITutorialArrow.ShowArrow(myStore.name, "button_itembuy_min");
                
                UIWindow.CloseEventBlock();
                myFocused = true;
            }
        }
        
        public override bool OnGUIEvent(object client, object param, object sender) {
            if((param.GetType() != typeof(UIButton)) || (sender.GetType() != typeof(UIStore))) {
                return false;
            }
            
            // check compared button
            UIButton Param = (UIButton)param;
            // The button is fetched from the store again for the comparison; a match removes the
            // highlight and returns true without changing state.
            if( Param == UIStore.GetUIStore().GetUIButton("button_itembuy_min") ) {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                return true;
            }
            
            return false;
        }
        
        public override bool OnEvent(object client, object param, object sender) {
            // Returning true for unrelated events and single-HENCHBOX purchases returning false
            // follows the caller's convention; only a single HENCHBOX purchase triggers
            // CHECK_TUTORIAL.
            if(param.GetType() != typeof(StoreData[])) {
                return true;
            }

            StoreData[] BuyingItems = (StoreData[])param;
            // A one-element array holding a HENCHBOX sends CHECK_TUTORIAL and returns false; two
            // items or another product type return true and send nothing.
            if (BuyingItems[0].Type == StoreData.ProductType.HENCHBOX && BuyingItems.Length == 1) {                
                ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, 0);
                return false;
            }

            return true;
        }
        
        public override bool OnNetworkEvent(object client, object param) {
            if (param.GetType() != typeof(MainTutorialManager.NetworkParam)) {
                return false;
            }

            MainTutorialManager.NetworkParam Param = (MainTutorialManager.NetworkParam)param;
            // A successful CHECK_TUTORIAL response carries the rewarded hench in Param.Param,
            // which is cast to HenchUserData.
            if (Param.IsSuccess && Param.FuncID == FUNC_ID.FN_ID_CHECK_TUTORIAL) {
                StoreData SelectedGoldData = null;
                
                StoreData[] dataList = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHBOX);
                string ImageName = string.Empty;
                for( int i=0; i<dataList.Length; ++i ) {
                    ImageName = dataList[i].IconName ;
                    if(ImageName.ToUpper().Contains("GOLD")) {
                        SelectedGoldData = dataList[i];
                        break;
                    }
                }

                // Builds a purchase result in place of a real store reply, with that single hench
                // and the gold item's ID, and hands it to Tutorial_1502_03 through ObjectParam.
                NetworkComm.PurchasedStoreItem SimulatedResult = new NetworkComm.PurchasedStoreItem();
                SimulatedResult.RewardHenchs = new HenchUserData[] { (HenchUserData)Param.Param };
                SimulatedResult.ID = SelectedGoldData.ID;

                MainTutorialManager.Singleton.ObjectParam = SimulatedResult;
                
                // take back the tutorial gold amount
                UserDataTable.Singleton.Player.Gems -= SelectedGoldData.CostGem;
                // Subtracts the same CostGem added in the start state, so the net gem change is
                // zero. For example, 500 becomes 800 and then 500 again, as long as the item and
                // its cost are unchanged in between.
                if( UserDataTable.Singleton.Player.OnUpateUserData != null ) {
                    UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
                }
                
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, "Tutorial_1502_03");
                return true;
            }

            return false;
        }
        #endregion
    }
    
    // check the return value of buy confirmation
    public class Tutorial_1502_03 : EmptyState {
        #region OVERRIDE
        /// <summary>
        /// ObjectParam must hold the PurchasedStoreItem set by Tutorial_1502_02; with null here,
        /// reading RewardHenchs throws.
        /// </summary>
        public override void StartState(object client) {
            HenchUserData[] RewardHenches = ((NetworkComm.PurchasedStoreItem)MainTutorialManager.Singleton.ObjectParam).RewardHenchs;
            QuestManager.CheckQuests(QuestData.DestCondKind.NONE,
                        string.Empty,
                        QuestData.CountCondKind.GATHER_HENCH,
                        QuestData.BoolCondKind.NONE,
                        string.Empty,
                        RewardHenches);
            
            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, RewardHenches);
            
            // The simulated result is passed to the store as a successful purchase before
            // ObjectParam is cleared, so the clear must stay after this call.
            UIStore.GetUIStore().OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, MainTutorialManager.Singleton.ObjectParam);
            MainTutorialManager.Singleton.ObjectParam = null;
        }
        
        public override bool OnEvent(object client, object param, object sender) {
            // Reacts only to a bool event sent by UIHenchInfo; other events return false.
            if((param.GetType() != typeof(bool)) || (sender.GetType() != typeof(UIHenchInfo))) {
                return false;
            }

            // Moves to End only while the current tutorial quest's reward is unreceived; otherwise
            // it logs an error, returns false and stays in this state.
            if( MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward == false ) {
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, "Tutorial_1502_End");
            }
            else {
                ZENTATROLogger.Log("CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + " has been set to be received reward", ZENTATROLogger.LEVEL.ERROR);
                return false;
            }
            return true;
        }
        #endregion
    }
    
    public class Tutorial_1502_End : EmptyState {
        #region OVERRIDE
        public override void StartState(object client) {
            // Performs the same reward handoff as the friend tutorial, but on entering the state
            // and for quest "1502". An already-received reward only logs an error and leaves the
            // machine here.
            QuestData ReadyToRewardQuestData = QuestDataTable.Singleton.Find("1502");
            if (ReadyToRewardQuestData.GetReward) {
                ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
            }
            else {
                QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(ReadyToRewardQuestData);
                UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
            }
        }
        #endregion
    }
}
