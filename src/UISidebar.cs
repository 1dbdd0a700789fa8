/*
 * Builds and refreshes a sidebar of notice buttons for daily missions, the quest log and the
 * current story quest, and routes clicks on them. Each button is cloned from one prefab into a
 * grid and named "button_{index}_{KIND}", and story quest buttons add "_" and the quest ID. Later
 * code finds a button or decides what a click does only through that name. Init hooks the window
 * change, button click, quest processing and daily mission update callbacks, and OnDestroy unhooks
 * the last two. A quest change either patches the existing quest button in place or, when a button
 * must appear or vanish, clears the grid and rebuilds it after the frame ends through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISidebar : UIWindow
{
    /// <summary>
    /// Kinds are matched as text: their ToString output is written into button names, and on a
    /// click it is compared with the upper-cased third name segment.
    /// </summary>
    public enum SidebarButtonKind
    {
        INVALID,
        QUEST,
        EQUEST,
        SQUEST,
        DMISSION,
        MESSAGE,
    }

    /// <summary>
    /// Example: index 2 and QUEST give "button_2_QUEST", and splitting on '_' puts the kind at
    /// position 2.
    /// </summary>
    private const string SideButtonNameFormat = "button_{0}_{1}";

    public UIGrid GridNotice;
    public GameObject PrefabButtonSlotNotice;

    /// <summary>
    /// Determines whether tutorial quest is displayed in Quest Log
    /// </summary>
    public static bool IncludeTutorialQuest = false;

    /// <summary>
    /// Index of the button being built. It is incremented once per kind whether or not that button
    /// is created, so DMISSION is always 1, QUEST 2 and SQUEST 3.
    /// </summary>
    int myCurNoticeButtonIndex;

    /// <summary>
    /// Cached results of the last build or refresh. OnProcessQuest compares fresh values with these
    /// four fields to choose between patching and rebuilding.
    /// </summary>
    bool myHasNewQuest;
    int myQuestNum;
    bool myHasStoryQuest;
    string myStoryQuestID;

    /// <summary>
    /// Set to this window in Init. Its null check, together with the one on myUIRegister, makes
    /// Init register callbacks only once.
    /// </summary>
    UIWindow myWindow;
    UICompRegister myUIRegister;

    #region UIWindow Overrides

    public override void Start()
    {
        base.Start();
        Init();
        UpdateValues(true);   
    }

    public override void Update()
    {
        base.Update();
    }

    #endregion UIWindow Overrides

    void OnDestroy()
    {
        // Removes the quest delegate and clears the daily mission callback so neither fires into a
        // destroyed sidebar; the window change and click hooks are not undone here.
        QuestManager.RemoveProcessQuestDelegate(OnProcessQuest);

        DailyMissionDataTable.Singleton.OnUpdateData = null;
    }

    #region Init

    void Init()
    {
        if (myWindow == null)
        {
            myWindow = this;
            // The window change event hands UpdateValues true when opening and false otherwise, so
            // the grid is built or cleared.
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegister == null)
        {
            // Registers for clicks on buttons in this window's layer, and each spawned button is
            // added to it later with RegisterUIButton.
            myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);

            myUIRegister.SetOnButtonClickDelegate(OnButtonClick);

            QuestManager.SetProcessQuestDelegate(OnProcessQuest);

            DailyMissionDataTable.Singleton.OnUpdateData = OnProcessDailyMission;
        }
    }
    #endregion Init

    #region Update
    public void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            UpdateNoticeList();
        }
        else
        {
            // Closing removes every spawned button, so each opening rebuilds from current data.
            this.RemoveAndCleanupUIComp(GridNotice.transform);
        }
    }

    void UpdateNoticeList()
    {
        ZENTATROLogger.Log("Start updating");

        // Reset before the first increment so the first button gets index 1.
        myCurNoticeButtonIndex = 0;

        GameObject go = null;
        bool hasNew = false;

        ++myCurNoticeButtonIndex;
        // The daily mission button is skipped while the current tutorial quest ID equals any of
        // these four IDs.
        if (!MainTutorialManager.Singleton.CurrentTutorialQuestID.Equals("1001") && !MainTutorialManager.Singleton.CurrentTutorialQuestID.Equals("1002") &&
        !MainTutorialManager.Singleton.CurrentTutorialQuestID.Equals("1003") && !MainTutorialManager.Singleton.CurrentTutorialQuestID.Equals("1004"))
            {
            // The new badge shows when at least one daily mission has a reward ready.
            hasNew = DailyMissionDataTable.Singleton.GetReadyRewardDailyMissions().Count > 0;
            go = (GameObject)GameObject.Instantiate(PrefabButtonSlotNotice);
            go.name = string.Format(SideButtonNameFormat, myCurNoticeButtonIndex, SidebarButtonKind.DMISSION.ToString());
            // Parented under the grid with zero position and unit scale; the grid lays the
            // children out once repositionNow is set at the end.
            go.transform.parent = GridNotice.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = string.Empty;
            // Includes inactive children, so a hidden new badge is still found and can be switched
            // on.
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < sprites.Length; ++i)
            {
                if (sprites[i].name == "Sprite_new")
                {
                    sprites[i].gameObject.SetActive(hasNew);
                    continue;
                }

                if (sprites[i].name == "Sprite_noticeIcon")
                {
                    sprites[i].spriteName = "questicon_new_Tutorial";
                    continue;
                }

                if (sprites[i].name == "Sprite_noticeIconBG")
                {
                    sprites[i].spriteName = "questicon_new_Tutorial";
                    continue;
                }
            }

            myUIRegister.RegisterUIButton(go.GetComponent<UIButton>());
        }

        QuestData storyQuest = null;
        ++myCurNoticeButtonIndex;
        hasNew = false;

        // 퀘스트
        if (QuestDataTable.Singleton != null)
        {
            // A single pass picks the first story quest that is not a tutorial and notes whether
            // any opened quest is new.
            List<QuestData> openedQuestList = QuestDataTable.Singleton.GetOpenedQuests(!IncludeTutorialQuest);
            for (int i = 0; i < openedQuestList.Count; ++i)
            {
                if (storyQuest == null && openedQuestList[i].IsStoryQuest && !openedQuestList[i].IsTutorial)
                {
                    storyQuest = openedQuestList[i];
                }

                if (!hasNew && openedQuestList[i].IsNew)
                {
                    hasNew = true;
                }
            }

            // Stored so later quest callbacks can tell whether the set of buttons must change.
            myHasNewQuest = hasNew;
            myQuestNum = openedQuestList.Count;
            myHasStoryQuest = storyQuest != null;
            myStoryQuestID = storyQuest != null ? storyQuest.ID : null;

            // No quest button is made when no quest is open; for example, 3 opened quests give a
            // button labelled "3".
            if (openedQuestList.Count > 0)
            {
                go = (GameObject)GameObject.Instantiate(PrefabButtonSlotNotice);
                go.name = string.Format(SideButtonNameFormat, myCurNoticeButtonIndex, SidebarButtonKind.QUEST.ToString());
                go.transform.parent = GridNotice.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.GetComponentInChildren<UILabel>().text = openedQuestList.Count.ToString();
                UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
                for (int i = 0; i < sprites.Length; ++i)
                {
                    if (sprites[i].name == "Sprite_new")
                    {
                        sprites[i].gameObject.SetActive(hasNew);
                        continue;
                    }

                    if (sprites[i].name == "Sprite_noticeIcon")
                    {
                        sprites[i].spriteName = "icon_QUESTLOG";
                        continue;
                    }

                    if (sprites[i].name == "Sprite_noticeIconBG")
                    {
                        sprites[i].spriteName = "icon_QUESTLOG";
                        continue;
                    }
                }

                myUIRegister.RegisterUIButton(go.GetComponent<UIButton>());
            }
        }

        // 최신 스토리 퀘스트 하나
        ++myCurNoticeButtonIndex;
        hasNew = false;
        if (storyQuest != null)
        {
            if (storyQuest.IsNew)
            {
                hasNew = true;
            }

            go = (GameObject)GameObject.Instantiate(PrefabButtonSlotNotice);
            // The quest ID is appended, as in "button_3_SQUEST_" plus the ID, and OnButtonClick
            // reads it back as the fourth name segment.
            go.name = string.Format(SideButtonNameFormat, myCurNoticeButtonIndex, SidebarButtonKind.SQUEST.ToString()) + "_" + storyQuest.ID;
            go.transform.parent = GridNotice.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = string.Empty;
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < sprites.Length; ++i)
            {
                if (sprites[i].name == "Sprite_new")
                {
                    sprites[i].gameObject.SetActive(false);
                    continue;
                }

                if (sprites[i].name == "Sprite_noticeIcon")
                {
                    sprites[i].spriteName = "icon_CONTINUE_QUEST";
                    continue;
                }

                if (sprites[i].name == "Sprite_noticeIconBG")
                {
                    sprites[i].spriteName = "icon_CONTINUE_QUEST";
                    continue;
                }
            }

            myUIRegister.RegisterUIButton(go.GetComponent<UIButton>());
        }

        // Asks the grid to lay out the children just added.
        GridNotice.repositionNow = true;
    }

    public Vector3 GetSidebarButtonPos(SidebarButtonKind kind)
    {
        // Matching is by substring of the child name, and the first child in hierarchy order whose
        // name contains the kind text is returned.
        foreach (Transform child in GridNotice.transform)
        {
            if (child.name.Contains(kind.ToString()))
            {
                return child.position;
            }
        }

        // Falls back to the sidebar's own position when no button matches.
        return transform.position;
    }

    public GameObject GetSidebarButtonFor(SidebarButtonKind kind)
    {
        foreach (Transform child in GridNotice.transform)
        {
            if (child.name.Contains(kind.ToString()))
            {
                return child.gameObject;
            }
        }

        // Null tells callers the button is absent, for example the quest button when no quest is
        // open.
        return null;
    }
    #endregion Update

    #region Callback
    public void OnProcessQuest()
    {
        // Skipped while the sidebar is closed, since the next opening rebuilds from fresh data
        // anyway.
        if (!IsOpened)
            return;

        List<QuestData> openedQuestList = QuestDataTable.Singleton.GetOpenedQuests(!IncludeTutorialQuest);

        bool hasNew = false;
        int questNum = 0;
        bool hasStoryQuest = false;
        string storyQuestID = null;

        for (int i = 0; i < openedQuestList.Count; ++i)
        {
            // Same selection as UpdateNoticeList: the first non-tutorial story quest in list
            // order.
            if (!hasStoryQuest && openedQuestList[i].IsStoryQuest && !openedQuestList[i].IsTutorial)
            {
                hasStoryQuest = true;
                storyQuestID = openedQuestList[i].ID;
            }

            if (!hasNew && openedQuestList[i].IsNew)
            {
                hasNew = true;
            }
        }

        questNum = openedQuestList.Count;

        // A full rebuild is needed only when a button must appear or vanish: the story button
        // comes, goes or changes quest, or the quest count crosses zero (for example 0 to 2 or 3 to 0).
        // A change such as 3 to 5 just updates the existing button's label and badge.
        if (myHasStoryQuest != hasStoryQuest || myStoryQuestID != storyQuestID || (myQuestNum != questNum && (myQuestNum == 0 || questNum == 0)))
        {
            ZENTATROLogger.Log("Reloading Notice List");
            // The rebuild refreshes the cached fields itself, so they are left unchanged on this
            // path.
            StartCoroutine(UpdatingNoticeList());
            return;
        }

        // 퀘스트
        GameObject go = GetSidebarButtonFor(SidebarButtonKind.QUEST);
        if (go == null)
        {
            ZENTATROLogger.Log("Quest sidebar button doesn't exist", null, ZENTATROLogger.LEVEL.WARNING, 1);
            return;
        }

        // The new badge is toggled only when its state changed, while the count label is rewritten
        // every time.
        if (myHasNewQuest != hasNew)
        {
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < sprites.Length; ++i)
            {
                if (!sprites[i].name.Equals("Sprite_new"))
                {
                    continue;
                }

                sprites[i].gameObject.SetActive(hasNew);
                break;
            }  
        }

        go.GetComponentInChildren<UILabel>().text = questNum.ToString();

        myHasNewQuest = hasNew;
        myQuestNum = questNum;
    }

    public void OnProcessDailyMission(DailyMissionData target)
    {
        if (!IsOpened)
            return;

        // The passed mission is not used; the badge reflects whether any daily mission has a
        // reward ready.
        bool hasNew = DailyMissionDataTable.Singleton.GetReadyRewardDailyMissions().Count > 0;

        GameObject go = GetSidebarButtonFor(SidebarButtonKind.DMISSION);
        if (go == null)
        {
            ZENTATROLogger.Log("DailyMission sidebar button doesn't exist", null, ZENTATROLogger.LEVEL.WARNING, 1);
            return;
        }

        UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < sprites.Length; ++i)
        {
            if (!sprites[i].name.Equals("Sprite_new"))
            {
                continue;
            }

            sprites[i].gameObject.SetActive(hasNew);
            break;
        }
    }

    IEnumerator UpdatingNoticeList()
    {
        this.RemoveAndCleanupUIComp(GridNotice.transform);
        // The rebuild runs after the end of the current frame rather than in the same call that
        // cleared the grid.
        yield return new WaitForEndOfFrame();

        UpdateNoticeList();
    }

    void OnButtonClick(UIButton button)
    {
        if (!myWindow.IsOpened)
            return;

        // The tutorial manager can veto the click by returning false.
        if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
        {
            return;
        }

        // Splitting on '_' turns "button_3_SQUEST_" plus an ID into the segments button, 3, SQUEST
        // and the ID.
        var names = button.name.Split('_');
        if (names.Length < 3)
        {
            return;
        }

        var kind = names[2].ToUpper();

        if (kind == SidebarButtonKind.QUEST.ToString())
        {
            UIQuestLog.OpenUIForQuestLog();
        }
        else if (kind == SidebarButtonKind.EQUEST.ToString())
        {
            // The encounter quest ID comes from the fourth name segment.
            var encounterQuestData = EncounterQuestDataTable.Singleton.Find(names[3]);
            if (encounterQuestData != null)
            {
                encounterQuestData.Help();
            }
        }
        else if (kind == SidebarButtonKind.SQUEST.ToString())
        {
            // Records the click as an analytics event before showing help for the story quest
            // named in the button.
            AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[] {
                            "Subzone_Map"
                        });
            var storyQuestData = QuestDataTable.Singleton.Find(names[3]);
            if (storyQuestData != null)
            {
                storyQuestData.Help();
            }
        }
        else if (kind == SidebarButtonKind.DMISSION.ToString())
        {
            UIDailyMission.OpenUIForDailyMission();
        }
    }
    #endregion Callback
}
