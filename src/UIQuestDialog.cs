using UnityEngine;

public class UIQuestDialog : UIWindow {
	/// <summary>
	/// Sprite name in quest data that is replaced by the player's avatar sprite.
	/// </summary>
	private const string PLAYER_AVATAR_ALIAS = "avatar";
	
    private QuestData myQuestData;
    private EncounterQuestData myEQuestData;
    private int myCurDialogIndex;

    private UIWindow myWindow;
    private UICompRegister myUIRegister;
    private UIPanelFader myPanelFader;

    public UIQuestDialog() {}

	private string SubstitueToPlayerAvaterSpriteName(string givenSpriteName) {
		if(givenSpriteName.Equals(PLAYER_AVATAR_ALIAS)) {
			return UIOptions.AVATAR_SPRITENAME;
		}
		return givenSpriteName;
	}
	
    /// <summary>
    /// Returns the held quest and clears the field, so a second read gets null; the quest info
    /// window reads it this way when it opens.
    /// </summary>
    public QuestData QuestDataForDialog {
        get {
            QuestData givenQuestData = myQuestData;
            myQuestData = null;
            return givenQuestData;
        }
    }
    
    public EncounterQuestData EQuestDataForDialog {
        get {
            EncounterQuestData temp = myEQuestData;
            myEQuestData = null;
            return temp;
        }
    }

    // Use this for initialization
    override public void Start() {
        base.Start();
        Init();
    }

    // Update is called once per frame
    override public void Update() {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape, which Unity also raises for the Android back key, only shows a toast and
            // leaves the dialog open.
            UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
            return;
        }
    }

    override public void Open(bool waitForSetting = false) {

        Init();
        base.Open(waitForSetting);

        // Starts fully transparent so the fade-in begins from zero; clicks are ignored until alpha
        // reaches 1.
        myPanelFader.TargetUIPanel.alpha = 0f;
        myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn, OnEndOfFade);
    }

    override public void Close() {
        // base.Close is deferred to OnEndOfFade once the fade-out completes.
        myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut, OnEndOfFade);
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
    }

    void UpdateValues(bool isOpening) {
        // Runs on both opening and closing, so the speakers, text and tail direction start blank
        // and pointing right each time.
        Reset();
        if (isOpening) {
            
            // A regular quest takes precedence; the encounter quest is taken only when
            // QuestManager has no regular one.
            myQuestData = QuestManager.Singleton.QuestDataForDialog;
            if (myQuestData != null) {
            
                if (myQuestData.NumOfDialogs <= 0) {
                    ZENTATROLogger.Log("Opened for quest that doesn't have dialog",ZENTATROLogger.LEVEL.ERROR);
                    // Returning here skips ShowDialogAt and leaves the blank state from Reset.
                    return;
                }
            }
            else {
                myEQuestData = QuestManager.Singleton.EQuestDataForDialog;
                if (myEQuestData == null) {
                    ZENTATROLogger.Log("Opened without the quest for dialog",ZENTATROLogger.LEVEL.ERROR);
                    return;
                }

                if (myEQuestData.NumOfDialogs <= 0) {
                    ZENTATROLogger.Log("Opened for the encounter quest that doesn't have dialog",ZENTATROLogger.LEVEL.ERROR);
                    return;
                }
            }
            

            myCurDialogIndex = 0;
            ShowDialogAt(myCurDialogIndex);
        }

    }


    void Reset() {

        GetUISprite("Sprite_speakerLeft").enabled = false;
        GetUISprite("Sprite_speakerRight").enabled = false;
        GetUILabel("Label_questDialog").text = string.Empty;
        SetWordBubbleDirection(true);
    }

    void ShowDialogAt(int index) {

        // Each list is checked against the index separately, so a shorter list keeps the previous
        // line's text, sprite or tail direction.
        if (myQuestData == null && myEQuestData == null) { return; }

        if (myQuestData != null) {
            if (myQuestData.DialogIDList.Count > index) {
                GetUILabel("Label_questDialog").text = LocalizeUILabel.Get(myQuestData.DialogIDList[index], "QUEST_DIALOG");
            }
            if (GetUISprite("Sprite_speakerLeft").enabled == false) {
                GetUISprite("Sprite_speakerLeft").enabled = true;
            }

            if (GetUISprite("Sprite_speakerRight").enabled == false) {
                GetUISprite("Sprite_speakerRight").enabled = true;
            }
			
			if (myQuestData.LeftSpeakerImage.Count > index) {
				GetUISprite("Sprite_speakerLeft").spriteName = SubstitueToPlayerAvaterSpriteName(myQuestData.LeftSpeakerImage[index]);
			}
			
			if (myQuestData.RightSpeakerImage.Count > index) {
				GetUISprite("Sprite_speakerRight").spriteName = SubstitueToPlayerAvaterSpriteName(myQuestData.RightSpeakerImage[index]);
			}

            if (myQuestData.SpeakerSide.Count > index) {
                // SpeakerSide 1 points the tail right; any other value mirrors it left.
                SetWordBubbleDirection(myQuestData.SpeakerSide[index] == 1);
            }
			
			
        }
        else if (myEQuestData != null) {
            if (myEQuestData.DialogIDList.Count > index) {
                // Encounter dialog uses the "EQUEST_DIALOG" table, and its speaker images skip the
                // avatar substitution.
                GetUILabel("Label_questDialog").text = LocalizeUILabel.Get(myEQuestData.DialogIDList[index], "EQUEST_DIALOG");            
            }
            if (GetUISprite("Sprite_speakerLeft").enabled == false) {
                GetUISprite("Sprite_speakerLeft").enabled = true;
            }

            if (GetUISprite("Sprite_speakerRight").enabled == false) {
                GetUISprite("Sprite_speakerRight").enabled = true;
            }

            if (myEQuestData.LeftSpeakerImage.Count > index) {
                GetUISprite("Sprite_speakerLeft").spriteName = myEQuestData.LeftSpeakerImage[index];
            }

            if (myEQuestData.RightSpeakerImage.Count > index) {
                GetUISprite("Sprite_speakerRight").spriteName = myEQuestData.RightSpeakerImage[index];
            }

            if (myEQuestData.SpeakerSide.Count > index) {
                SetWordBubbleDirection(myEQuestData.SpeakerSide[index] == 1);
            }
        }
    }

    void SetWordBubbleDirection(bool toRight) {

        UISprite bubbleTail = GetUISprite("Sprite_tail");
        if(toRight) {
            bubbleTail.transform.parent.localScale = new Vector3(1f, 1f, 1f);
        }
        else {
            bubbleTail.transform.parent.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    //CallBack
    void OnButtonClick(UIButton button) {

        // Ignores clicks while the window is closed or the panel is mid-fade.
        if (myWindow.IsOpened == false || myPanelFader.TargetUIPanel.alpha < 1.0f) {
            return;
        }

        if (button == GetUIButton("Button_ok")) {

            myCurDialogIndex++;
            if (myQuestData == null && myEQuestData == null) {
                Close();
                return;
            }

            if (myQuestData != null && myQuestData.NumOfDialogs == myCurDialogIndex) {
                myQuestData.HasShownDialog = true;
                Close();
                // Close only starts the fade-out, so the info window opens while this one fades,
                // taking the quest through the clearing getter.
                GetUIWindowWithName("UIQuestInfo").Open();
            }
            else if (myEQuestData != null && myEQuestData.NumOfDialogs == myCurDialogIndex) {
                myEQuestData.HasShownDialog = true;
                Close();
                GetUIWindowWithName("UIEQuestInfo").Open();
            }
            else {

                ShowDialogAt(myCurDialogIndex);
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

}
