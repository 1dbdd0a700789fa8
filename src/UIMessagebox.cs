/*
 * Modal message box with three button layouts: a text yes/no pair, a yes/no pair whose yes button
 * carries an image, or a single ok button. SetMessage or SetConfirmMessage stores the texts and a
 * callback in pending fields and shows the matching buttons. When the window opens, UpdateValues
 * (hooked to OnWindowChange) copies the texts into labels and makes the pending callback current.
 * Opening and closing scale the box with a short TweenScale, and two flags block clicks, the back
 * key and reopening until each animation ends. A click reports yes or no to the callback and then
 * closes the box, so a Set method must come before Open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMessagebox : UIWindow {
    public enum MessageboxKind {
        INVALID,
        MESSAGEBOX_NORMAL,
        MESSAGEBOX_NORMAL_NO_BACKKEY,
        MESSAGEBOX_WITH_IMAGE,
        MESSAGEBOX_CONFIRMATION,
    };

    public const float OPENING_TIME = 0.2f;
    public const string IMAGENAME_GEM = "icon_gemBig";
    public const string IMAGENAME_COIN = "icon_coinBig";
    public const string IMAGENAME_STAMINA = "icon_stamina";
    public const string IMAGENAME_PVPSTAMINA = "icon_pvpstamina";

    public delegate void OnMessageboxButtonClicked(bool isYes);

    public MessageboxKind Kind;
    /// <summary>
    /// When false, choosing No still reports false but keeps the box open.
    /// </summary>
    public bool CloseByChoosingNo = true;

    /// <summary>
    /// Pending callback from the Set methods; it becomes current only when the window next opens.
    /// </summary>
    private OnMessageboxButtonClicked onNextMessageboxDelegate;
    /// <summary>
    /// Callback for the box now on screen; OnButtonClick clears it before closing.
    /// </summary>
    private OnMessageboxButtonClicked onMessageboxDelegate;

    private UIWindow myWindow;
    private UICompRegister myUIRegiter;

    private string button_yes_text = string.Empty;
    private string button_no_text = string.Empty;
    private string button_yeswithimage_text = string.Empty;
    private string button_nowithimage_text = string.Empty;
    private string sprite_yeswithimage_name = string.Empty;
    private string button_ok_text = string.Empty;
    private string label_title_text = string.Empty;
    private string label_message_text = string.Empty;
    private bool myIsOpeningMessagebox = false;
    private bool myIsClosingMessagebox = false;

    public override void Start() {
        base.Start();
        Init();
    }

    public override void Update() {
        base.Update();
        // The back key is ignored while animating or while closed.
        if (myIsClosingMessagebox || myIsOpeningMessagebox || !IsOpened) {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Back counts as No for the text and image layouts. A confirmation box with no
            // callback is closed as Yes. A confirmation box with a callback, and any other kind
            // such as the no-back-key layout, only shows a toast.
            if (Kind == MessageboxKind.MESSAGEBOX_NORMAL) {
                OnButtonClick(myWindow.GetUIButton("button_no"));
            }
            else if (Kind == MessageboxKind.MESSAGEBOX_WITH_IMAGE) {
                OnButtonClick(myWindow.GetUIButton("button_nowithimage"));
            }
            else if (Kind == MessageboxKind.MESSAGEBOX_CONFIRMATION) {
                if (onMessageboxDelegate == null) {
                    OnButtonClick(myWindow.GetUIButton("button_yes"));
                }
                else {
                    ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
                }
            }
            else {
                ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
            }
        }
    }

    private void OnDestroy() {
    }

    public override void Open(bool waitForSetting = false) {
        Init();

        // An Open during the close animation is deferred until that animation finishes, so the two
        // scale tweens never overlap.
        if (myIsClosingMessagebox) {
            myUIRegiter.StartCoroutine(CloseThenOpen(waitForSetting));
            return;
        }

        base.Open(waitForSetting);

        PlayOpeningAnim();
    }

    private IEnumerator CloseThenOpen(bool waitForSetting = false) {
        while (myIsClosingMessagebox) {
            yield return new WaitForEndOfFrame();
        }
        // Runs only after the close has fully finished, then goes through the normal opening path.
        Open(waitForSetting);
        PlayOpeningAnim();
    }

    public override void Close() {
        Init();

        // Every close restores the default, so the next message closes on No unless it opts out
        // again.
        CloseByChoosingNo = true;

        if (!myIsClosingMessagebox) {
            myIsClosingMessagebox = true;
        }

        PlayClosingAnim();
    }

    private void PlayOpeningAnim() {
        // The event-block sprite stays off while scaling; Opening turns it back on once the tween
        // ends.
        GetUISprite("sprite_eventblock").enabled = false;
        myIsOpeningMessagebox = true;

        // Starts almost at zero size and grows to full size over OPENING_TIME (0.2 s).
        transform.localScale = new Vector3(0.001f, 0.001f, 1);

        TweenScale scaleTo = TweenScale.Begin(gameObject, OPENING_TIME, Vector3.one);
        myUIRegiter.StartCoroutine(Opening(scaleTo));
    }

    private IEnumerator Opening(TweenScale scaleTo) {
        // Polls each frame until the tween disables itself at its end.
        while (scaleTo.enabled) {
            yield return new WaitForEndOfFrame();
        }
        GetUISprite("sprite_eventblock").enabled = true;
        myIsOpeningMessagebox = false;
    }

    private void PlayClosingAnim() {
        GetUISprite("sprite_eventblock").enabled = false;
        // Resets to full size so the shrink always starts from 1, even if the opening tween was
        // cut short.
        transform.localScale = Vector3.one;

        TweenScale scaleTo = TweenScale.Begin(gameObject, OPENING_TIME, new Vector3(0.001f, 0.001f, 1));
        myUIRegiter.StartCoroutine(Closing(scaleTo));
    }

    private IEnumerator Closing(TweenScale scaleTo) {
        while (scaleTo.enabled) {
            yield return new WaitForEndOfFrame();
        }
        // The closing flag stays set until the window object is actually inactive, so an Open in
        // between still waits in CloseThenOpen.
        base.Close();
        while (myWindow.gameObject.activeSelf) {
            yield return new WaitForEndOfFrame();
        }
        myIsClosingMessagebox = false;
    }

    private void Init() {
        if (myWindow == null) {
            // The null checks make Init safe to call from every entry point; the hook and the
            // click delegate are set only once.
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegiter == null) {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
            // Routes each button click on this layer to OnButtonClick.
            myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
        }
    }

    private void UpdateValues(bool isOpening) {
        // Empty texts fall back to Yes, No or Ok, and an empty sprite name hides the image on the
        // image Yes button.
        if (isOpening) {
            myWindow.GetUILabel("Label_title").text = label_title_text;
            myWindow.GetUILabel("Label_message").text = label_message_text;

            UILabel buttonText = myWindow.GetUILabel(
                "Label_textyes", myWindow.GetUIButton("button_yes").transform);
            if (string.IsNullOrEmpty(button_yes_text)) {
                buttonText.text = "Yes";
            }
            else {
                buttonText.text = button_yes_text;
            }

            buttonText = myWindow.GetUILabel(
                "Label_textyes", myWindow.GetUIButton("button_yeswithimage").transform);
            if (string.IsNullOrEmpty(button_yeswithimage_text)) {
                buttonText.text = "Yes";
            }
            else {
                buttonText.text = button_yeswithimage_text;
            }

            buttonText = myWindow.GetUILabel(
                "Label_textno", myWindow.GetUIButton("button_no").transform);
            if (string.IsNullOrEmpty(button_no_text)) {
                buttonText.text = "No";
            }
            else {
                buttonText.text = button_no_text;
            }

            buttonText = myWindow.GetUILabel(
                "Label_textno", myWindow.GetUIButton("button_nowithimage").transform);
            if (string.IsNullOrEmpty(button_nowithimage_text)) {
                buttonText.text = "No";
            }
            else {
                buttonText.text = button_nowithimage_text;
            }

            buttonText = myWindow.GetUILabel(
                "Label_textok", myWindow.GetUIButton("button_ok").transform);
            if (string.IsNullOrEmpty(button_ok_text)) {
                buttonText.text = "Ok";
            }
            else {
                buttonText.text = button_ok_text;
            }

            UISprite image = myWindow.GetUISprite(
                "sprite_image", myWindow.GetUIButton("button_yeswithimage").transform);
            if (string.IsNullOrEmpty(sprite_yeswithimage_name)) {
                image.enabled = false;
            }
            else {
                image.spriteName = sprite_yeswithimage_name;
                image.enabled = true;
            }

            // The pending callback is swapped in only here, so a Set call made while a box is open
            // cannot change the callback of the box on screen.
            onMessageboxDelegate = onNextMessageboxDelegate;
            onNextMessageboxDelegate = null;
        }
        else {
        }
    }

    public void SetMessage(string message, OnMessageboxButtonClicked delegateMessagebox = null,
                               string title = "Notice", string yesButtonText = "Yes", string noButtonText = "No",
                               bool allowBackKeyToClose = true) {
        Init();

        onNextMessageboxDelegate = delegateMessagebox;
        label_title_text = title;
        label_message_text = message;
        button_yes_text = yesButtonText;
        button_no_text = noButtonText;
        ChangeButton();
        // Without the back key the kind becomes the no-back-key layout, where the back key only
        // shows a toast.
        if(allowBackKeyToClose)
        {
            Kind = MessageboxKind.MESSAGEBOX_NORMAL;
        }
        else
        {
            Kind = MessageboxKind.MESSAGEBOX_NORMAL_NO_BACKKEY;
        }
    }

    public void SetMessage(string message, string yesSpriteName, OnMessageboxButtonClicked delegateMessagebox,
                           string title = "Notice", string yesButtonText = "Yes", string noButtonText = "No") {
        Init();

        onNextMessageboxDelegate = delegateMessagebox;
        label_title_text = title;
        label_message_text = message;
        button_yeswithimage_text = yesButtonText;
        button_nowithimage_text = noButtonText;
        sprite_yeswithimage_name = yesSpriteName;
        // False selects the image pair; the texts go to the image buttons and the text-button
        // fields keep their old values.
        ChangeButton(false);
        Kind = MessageboxKind.MESSAGEBOX_WITH_IMAGE;
    }

    public void SetConfirmMessage(string message, OnMessageboxButtonClicked delegateMessagebox = null,
                                  string title = "Notice", string okButtonText = "Ok") {
        Init();

        onNextMessageboxDelegate = delegateMessagebox;
        label_title_text = title;
        label_message_text = message;
        button_ok_text = okButtonText;
        // Hides all four yes/no buttons and shows only ok.
        UseOkButton(true);
        Kind = MessageboxKind.MESSAGEBOX_CONFIRMATION;
    }

    private void ChangeButton(bool useTextButton = true) {
        // Buttons are hidden by shrinking them to 0.001 rather than deactivating them.
        Vector3 noUseScale = new Vector3(0.001f, 0.001f, 1f);

        // Each TweenScale is removed first so a running tween cannot override the scale set here.
        Destroy(myWindow.GetUIButton("button_yes").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_yes").transform.localScale =
            useTextButton ? Vector3.one : noUseScale;

        Destroy(myWindow.GetUIButton("button_yeswithimage").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_yeswithimage").transform.localScale =
            useTextButton ? noUseScale : Vector3.one;

        Destroy(myWindow.GetUIButton("button_no").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_no").transform.localScale =
            useTextButton ? Vector3.one : noUseScale;

        Destroy(myWindow.GetUIButton("button_nowithimage").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_nowithimage").transform.localScale =
            useTextButton ? noUseScale : Vector3.one;

        Destroy(myWindow.GetUIButton("button_ok").GetComponent<TweenScale>());
        // Ok stays hidden in both yes/no layouts.
        myWindow.GetUIButton("button_ok").transform.localScale = new Vector3(0.001f, 0.001f, 1f);
    }

    private void UseOkButton(bool use) {
        // True hides the four yes/no buttons and shows ok; false shows all four and hides ok.
        Vector3 noUseScale = use ? new Vector3(0.001f, 0.001f, 1f) : Vector3.one;

        Destroy(myWindow.GetUIButton("button_yes").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_yes").transform.localScale = noUseScale;

        Destroy(myWindow.GetUIButton("button_yeswithimage").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_yeswithimage").transform.localScale = noUseScale;

        Destroy(myWindow.GetUIButton("button_no").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_no").transform.localScale = noUseScale;

        Destroy(myWindow.GetUIButton("button_nowithimage").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_nowithimage").transform.localScale = noUseScale;

        Destroy(myWindow.GetUIButton("button_ok").GetComponent<TweenScale>());
        myWindow.GetUIButton("button_ok").transform.localScale = use ? Vector3.one : new Vector3(0.001f, 0.001f, 1f);
    }

    private void OnButtonClick(UIButton button) {
        if (myIsClosingMessagebox || myIsOpeningMessagebox || !IsOpened) {
            return;
        }

        // Set before the callback runs, so extra clicks are ignored and any Open called from
        // inside the callback waits until this close ends.
        myIsClosingMessagebox = true;
        bool wanted = false;
        // Each of the three positive buttons reports true and the two negative ones report false.
        // A click on any other button skips the callback and counts as No.
        if (button == myWindow.GetUIButton("button_yes") || button == myWindow.GetUIButton("button_yeswithimage") || button == myWindow.GetUIButton("button_ok")) {
            if (onMessageboxDelegate != null) {
                onMessageboxDelegate(true);
            }
            wanted = true;
        }
        else if (button == myWindow.GetUIButton("button_no") || button == myWindow.GetUIButton("button_nowithimage")) {
            if (onMessageboxDelegate != null) {
                onMessageboxDelegate(false);
            }
            wanted = false;
        }

        // Only a No with CloseByChoosingNo false keeps the box open; clearing the flag lets the
        // user click again.
        if (!wanted && !CloseByChoosingNo) {
            myIsClosingMessagebox = false;
            return;
        }

        // Cleared before closing so a late click or back key cannot reach the old callback.
        onMessageboxDelegate = null;
        Close();
    }
}
