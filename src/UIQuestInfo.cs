/*
 * Shows the details of a regular or encounter quest and routes the OK button onward. On open it
 * first takes the quest just handed over by the dialog window, falling back to QuestManager. It
 * then fills the quest giver sprite and passes the quest to QuestInfo. It animates with a panel
 * fader when one is attached; with a window mover, closing moves it to the sidebar's quest button.
 * In both cases base.Close runs only when the fade or the move ends.
 */
using UnityEngine;

public class UIQuestInfo : UIWindow {
    public QuestLogInfo QuestInfo;
    private QuestData myQuestData;
    private EncounterQuestData myEQuestData;

    private UIWindow myWindow;
    private UICompRegister myUIRegister;
    private UIPanelFader myPanelFader;
    private UIWindowMover myWindowMover;


    public UIQuestInfo() {}

    // Use this for initialization
    override public void Start() {
        base.Start();
        Init();
    }

    // Update is called once per frame
    override public void Update() {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
            return;
        }
    }

    override public void Open(bool waitForSetting = false) {

        Init();
        base.Open(waitForSetting);

        if (myPanelFader != null) {
            myPanelFader.TargetUIPanel.alpha = 0f;
            myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn, OnEndOfFade);
        } else if (myWindowMover != null) {
            // Without a fader, opening sets the position to the origin and the scale to one before
            // showing.
            base.transform.localPosition = new Vector3(0f, 0f, base.transform.localPosition.z);
            base.transform.localScale = Vector3.one;
        }
    }

    override public void Close() {
        if (myPanelFader != null) {
            myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut, OnEndOfFade);
        }

        if (myWindowMover != null) {
            UISidebar sidebar = (UISidebar)UIWindow.GetUIWindowWithName("UISidebar");
            if (sidebar != null) {
                // The move target is the sidebar's quest button; with no sidebar window the mover
                // is not started.
                myWindowMover.MoveTo(sidebar.GetSidebarButtonPos(UISidebar.SidebarButtonKind.QUEST), OnEndOfMove);
            }
        }
    }

    void Init() {
        if (myWindow == null) {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegister == null) {
            myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
            myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
        }

        if (myPanelFader == null) {
            myPanelFader = GetComponent<UIPanelFader>();
        }

        if (myWindowMover == null) {
            myWindowMover = GetComponent<UIWindowMover>();
        }
    }


    void UpdateValues(bool isOpening) {

        if (isOpening) {
            
            // The dialog's getter clears its copy, so the quest is taken only once.
            myQuestData = ((UIQuestDialog)UIWindow.GetUIWindowWithName("UIQuestDialog")).QuestDataForDialog;

            if (myQuestData == null) {
                myQuestData = QuestManager.Singleton.QuestDataForInfo;
            }
            if (myQuestData != null) {
                GetUISprite("Sprite_questgiver").enabled = true;

                GetUISprite("Sprite_questgiver").spriteName = myQuestData.QuestGiverImage;
                QuestInfo.SetInfo(this, myQuestData);
            } else {
                myEQuestData = ((UIQuestDialog)UIWindow.GetUIWindowWithName("UIQuestDialog")).EQuestDataForDialog;
                if (myEQuestData == null) {
                    // Encounter quests fall back to QuestManager's dialog slot rather than an info
                    // slot.
                    myEQuestData = QuestManager.Singleton.EQuestDataForDialog;
                }

                if (myEQuestData == null) {
                    ZENTATROLogger.Log("Opened without the quest for quest info", ZENTATROLogger.LEVEL.ERROR);                
                    return ;
                }

                GetUISprite("Sprite_questgiver").enabled = true;

                GetUISprite("Sprite_questgiver").spriteName = myEQuestData.QuestGiverImage;
                QuestInfo.SetInfo(this, myEQuestData);
            }
        } 
        else {

            GetUISprite("Sprite_questgiver").enabled = false;

            // Closing hides the quest giver sprite and clears QuestInfo.
            QuestInfo.Reset();
        }
    }


    //CallBack
    void OnButtonClick(UIButton button) {

        // Clicks are ignored while closed, mid-fade or mid-move, so OK cannot fire again during
        // the close animation.
        if (myWindow.IsOpened == false || 
			(myPanelFader != null && myPanelFader.TargetUIPanel.alpha < 1.0f) ||
            (myWindowMover != null && myWindowMover.IsMoving == true)) {
            return;
        }

        if (button == GetUIButton("Button_ok")) {
            Close();

            // An encounter quest is cleared and leads to the UIFriendHench window; a regular quest
            // goes on to QuestManager.ProcessQuest.
            if (myEQuestData != null) {
                ZENTATROLogger.Log("Changing to puzzle! for SubZoneID: " + myEQuestData.ID);

                myEQuestData = null;
                UIWindow.GetUIWindowWithName("UIFriendHench").Open();
            }
            else {
                QuestManager.ProcessQuest();
            }
        }
    }

    public void OnEndOfFade(UIPanelFader.FadeKind finishedFade) {
        if (finishedFade == UIPanelFader.FadeKind.FadeIn) {

        }
        else if (finishedFade == UIPanelFader.FadeKind.FadeOut) {
            base.Close();
        }
    }

    public void OnEndOfMove() {
        base.Close();
    }


}
