/*
 * Drives the loading overlay: it shows a localized loading message with a percentage and a
 * progress bar, picks a random tip and background on later loads, toggles start-menu objects and
 * login buttons, and fades the panel out when loading ends. The first instance to run Start
 * becomes Singleton. It lays itself out for either the first launch or a later load based on the
 * static IsLoadingForStart flag, which Start then clears. Every label and bar lookup goes through
 * myWindow, so progress and text can be set only after Start has run Init. EndLoad fades the
 * panel, closes the window and raises onLoadingScreenEvent(true).
 */
using UnityEngine;
using System;

public class UILoadingScreen : MonoBehaviour {
    /// <summary>
    /// Progress goes first and the localized message second, so 0.45 with the message "Loading"
    /// shows "45% Loading".
    /// </summary>
    public const string LoadingTextFormat = "{0} {1}";
    /// <summary>
    /// Static, so its value carries over to loading screens created later; only the first screen to
    /// start sees it true.
    /// </summary>
    public static bool IsLoadingForStart = true;

    public delegate void OnLoadingScreenEvent(bool isForEndLoading);
    /// <summary>
    /// Raised with true only at the end of RunEndLoad, after the fade and the window Close.
    /// </summary>
    public OnLoadingScreenEvent onLoadingScreenEvent;

    public float TimeToFadeOut = 1f;
    public string[] LoadingTipKeyString;
    public GameObject[] LoadingScreens;
    public GameObject[] ObjectListToShowForStart;
    public GameObject[] ObjectListNotToShowForStart;

    private string myLoadingTextValue = string.Empty;
    /// <summary>
    /// Backing value for LoadingProgress; SetLoadingText writes it directly, which resets the
    /// percentage text without moving the bar.
    /// </summary>
    public float myLoadingProgress;
    public float LoadingProgress {
        get {
            return myLoadingProgress;
        }
        // Each set rebuilds the label from the stored message and moves the bar, so callers only
        // need to assign a value here.
        set {
            myLoadingProgress = value;
            myWindow.GetUILabel("Label_LoadingText").text = string.Format(
                LoadingTextFormat,
                ToStringLoadingProgress(myLoadingProgress),
                myLoadingTextValue);
            myWindow.GetUIProgressbar("progressbar_loadingProgress").value = value;
        }
    }

    public static UILoadingScreen Singleton;

    private UIPanel myPanel;
    private UIWindow myWindow;
    private UICompRegister myUIRegiter;

    public UIWindow GetUIWindow() {
        return myWindow;
    }

    void Start() {
        // A second instance removes only this component, leaving its game object in place, and
        // returns before it can replace Singleton.
        if (Singleton != null && Singleton != this) {
            Destroy(this);
            return;
        }
        Singleton = this;

        Init();
        myWindow.GetUILabel("Label_Version").text = "v 1.3.9";
        // Runs while IsLoadingForStart still holds its old value, so the first screen gets the
        // launch layout.
        StartLoadScene();

        if (IsLoadingForStart) {
            IsLoadingForStart = false;
        }
    }

    void Init() {
        if (myWindow == null) {
            myWindow = GetComponent<UIWindow>();
        }

        if (myUIRegiter == null) {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
        }

        if (myPanel == null) {
            myPanel = GetComponent<UIPanel>();
        }
    }

    void Update() {
    }

    public void StartLogout() {
        if (myPanel != null) {
            myPanel.alpha = 1f;
        }
        myWindow.GetUILabel("Label_Version").text = "ver 1.3.9";
        // Logout reuses the launch look: the tip is hidden, the background and logo are shown,
        // progress is zeroed, the first loading message is set, and both start object lists are
        // hidden before the window opens.
        UIWindow.ShowParentObject(myWindow.GetUILabel("Label_TipDesc").transform.parent.gameObject, false);
        UIWindow.ShowParentObject(myWindow.GetUITexture("Texture_bg").transform.parent.gameObject, true);
        UIWindow.ShowParentObject(myWindow.GetUITexture("Texture_logo").transform.parent.gameObject, true);

        LoadingProgress = 0f;
        // Goes through Singleton rather than this, so the text lands on the registered instance.
        Singleton.SetLoadingText("LABEL_LOADING01");
        for (int count = 0; count < ObjectListToShowForStart.Length; count++) {
            UIWindow.ShowParentObject(ObjectListToShowForStart[count], false);
        }
        for (int count = 0; count < ObjectListNotToShowForStart.Length; count++) {
            UIWindow.ShowParentObject(ObjectListNotToShowForStart[count], false);
        }

        myWindow.Open();
    }

    public void StartLoadScene() {
        if (myPanel != null) {
            myPanel.alpha = 1f;
        }
        // On launch the background and logo show and the tip hides; on later loads it is the
        // reverse.
        UIWindow.ShowParentObject(myWindow.GetUILabel("Label_TipDesc").transform.parent.gameObject, !IsLoadingForStart);
        UIWindow.ShowParentObject(myWindow.GetUITexture("Texture_bg").transform.parent.gameObject, IsLoadingForStart);
        UIWindow.ShowParentObject(myWindow.GetUITexture("Texture_logo").transform.parent.gameObject, IsLoadingForStart);

        // Only later loads pick a tip, hide the start lists and open the window; on launch the
        // window is left as it is.
        if (!IsLoadingForStart) {
            Singleton.SetLoadingTip();
            for (int count = 0; count < ObjectListToShowForStart.Length; count++) {
                UIWindow.ShowParentObject(ObjectListToShowForStart[count], false);
            }
            for (int count = 0; count < ObjectListNotToShowForStart.Length; count++) {
                UIWindow.ShowParentObject(ObjectListNotToShowForStart[count], false);
            }
        }

        if (!IsLoadingForStart) {
            myWindow.Open();
        }
    }

    public string LoadingTextValue {
        get {
            return myLoadingTextValue;
        }
    }
    /// <summary>
    /// A null or empty key clears the text and hides the bar. Otherwise the key is localized from
    /// the UI_LABEL table. With showOnlyText the bare message shows and the bar hides; without it
    /// the text gets a 0% prefix and the bar shows.
    /// </summary>
    public void SetLoadingText(string text, bool showOnlyText = false) {
        if (string.IsNullOrEmpty(text)) {
            myWindow.GetUILabel("Label_LoadingText").text = myLoadingTextValue = string.Empty;
            UIWindow.ShowParentObject(myWindow.GetUIProgressbar("progressbar_loadingProgress").gameObject, false);
            return;
        }

        // Writes the field, not the property, so the bar keeps its old value until LoadingProgress
        // is next set.
        myLoadingProgress = 0f;
        myLoadingTextValue = LocalizeUILabel.Get(text, "UI_LABEL");
        if (showOnlyText) {
            myWindow.GetUILabel("Label_LoadingText").text = myLoadingTextValue;
            UIWindow.ShowParentObject(myWindow.GetUIProgressbar("progressbar_loadingProgress").gameObject, false);
            UIWindow.ShowParentObject(myWindow.GetUILabel("Label_LoadingText").transform.parent.gameObject, true);
        }
        else {
            myWindow.GetUILabel("Label_LoadingText").text = string.Format(
                LoadingTextFormat,
                ToStringLoadingProgress(myLoadingProgress),
                myLoadingTextValue);
            UIWindow.ShowParentObject(myWindow.GetUIProgressbar("progressbar_loadingProgress").gameObject, true);
        }
    }

    public void SetLoadingTip() {
        // With no tip keys nothing changes, including which loading screen is visible.
        if (LoadingTipKeyString == null || LoadingTipKeyString.Length <= 0) {
            return;
        }

        // Trun on random tip text.
        UnityEngine.Random.seed = Environment.TickCount;
        // Reseeding with the tick count makes the tip and screen choice differ between runs; the
        // same random state then picks both indices.
        int useIndex = UnityEngine.Random.Range(0, LoadingTipKeyString.Length);

        // Turn on visible randoms.
        int screenIndex = UnityEngine.Random.Range(0, LoadingScreens.Length);
        // Tips are localized from the TIPS table; the chosen screen is shown and every other one
        // is hidden.
        myWindow.GetUILabel("Label_TipDesc").text = LocalizeUILabel.Get(LoadingTipKeyString[useIndex], "TIPS");
        UIWindow.ShowParentObject(LoadingScreens[screenIndex], true);
        for (int count = 0; count < LoadingScreens.Length; count++) {
            if (screenIndex == count) {
                continue;
            }
            UIWindow.ShowParentObject(LoadingScreens[count], false);
        }
    }

    /// <summary>
    /// The two lists are always set to opposite states. On the start layout, Start Game shows only
    /// when both stored IDs are non-empty; otherwise the guest login group shows.
    /// </summary>
    public void SetVisibleStartObject(bool isLoadingForStart) {
        for (int count = 0; count < ObjectListToShowForStart.Length; count++) {
            UIWindow.ShowParentObject(ObjectListToShowForStart[count], isLoadingForStart);
        }
        for (int count = 0; count < ObjectListNotToShowForStart.Length; count++) {
            UIWindow.ShowParentObject(ObjectListNotToShowForStart[count], !isLoadingForStart);
        }

        if (isLoadingForStart) {
            bool isEmptyStoredUserID = string.IsNullOrEmpty(SystemConfig.StoredUserID) ||
                                       string.IsNullOrEmpty(SystemConfig.StoredServicePlatformID);
            UIWindow.ShowParentObject(myWindow.GetUIButton("Button_startGame").gameObject, !isEmptyStoredUserID);
            UIWindow.ShowParentObject(myWindow.GetUIButton("Button_loginGuest").transform.parent.gameObject, isEmptyStoredUserID);
        }
    }

    public void SetVisibleStartButton() {
        // Only the service platform ID is checked here: non-empty shows Start Game, empty shows
        // the guest login group.
        bool isEmptyStoredUserID = !string.IsNullOrEmpty(SystemConfig.StoredServicePlatformID);
        UIWindow.ShowParentObject(myWindow.GetUIButton("Button_startGame").gameObject, isEmptyStoredUserID);
        UIWindow.ShowParentObject(myWindow.GetUIButton("Button_loginGuest").transform.parent.gameObject, !isEmptyStoredUserID);
    }

    public void SetGameServiceButtons(bool loggedIn) {
    }

    /// <summary>
    /// Does nothing until Init has found the register.
    /// </summary>
    public void SetOnButtonClickDelegate(UICompRegister.OnButtonClickDelegate onButtonClick) {
        if (myUIRegiter == null) {
            return;
        }

        myUIRegiter.SetOnButtonClickDelegate(onButtonClick);
    }

    public void EndLoad() {
        StartCoroutine(RunEndLoad());
    }
    private System.Collections.IEnumerator RunEndLoad() {
        // Without a panel there is nothing to fade, so the object is deactivated and neither Close
        // nor the event runs.
        if (myPanel == null) {
            gameObject.SetActive(false);
            yield break;
        }

        // Alpha removed per 0.01 s wait: with TimeToFadeOut 1, 1 / (1 / 0.01) = 0.01, about 99
        // steps down from alpha 1. Each wait lasts at least one frame, so the real fade can take
        // longer than TimeToFadeOut.
        float reduceAlphaAmount = 1f / (TimeToFadeOut / 0.01f);
        while (myPanel.alpha > 0.01f) {
            yield return new WaitForSeconds(0.01f);
            myPanel.alpha -= reduceAlphaAmount;
        }

        myWindow.Close();
        if (onLoadingScreenEvent != null) {
            onLoadingScreenEvent(true);
        }
    }
    public static string ToStringLoadingProgress(float progress) {
        // Truncates toward zero and clamps to 0..100: 0.456 gives "45%", 1.2 gives "100%", -0.3
        // gives "0%".
        int amount = (int)(progress * 100);
        if (amount > 100) {
            amount = 100;
        }
        else if (amount < 0) {
            amount = 0;
        }
        return amount + "%";
    }
}
