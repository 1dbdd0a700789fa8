using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of every window. UICompRegister fills the registry: each window GameObject by layer
/// and name in UIWindows, and each named widget ("button_ok", "Label_title"...) under the window
/// that holds it, where the GetUI* calls find it. Open and Close switch the window's GameObject on
/// and off and tell OnWindowChange.
/// The shared pop-ups are windows too: the message box and the network, event and IAP blocks.
/// Windows come with the scenes; where a window is not there, GetUIWindowWithName gives null and a
/// message box goes to the log instead, as a toast always does.
/// </summary>
public class UIWindow : MonoBehaviour
{
    public delegate void OnWindowChangeDelegate(bool isOpening);

    public const string MESSAGEBOX_NAME = "UIMessagebox";
    public const string NETWORK_BLOCK_NAME = "UINetworkBlock";
    public const string EVENT_BLOCK_NAME = "UIEventBlock";
    public const string IAP_BLOCK_NAME = "UIIAPBlock";

    /// <summary>
    /// ShowParentObject hides an object by shrinking it to this scale, which keeps it active.
    /// </summary>
    public static readonly Vector3 HIDDEN_SCALE = new Vector3(0.001f, 0.001f, 1f);

    /// <summary>
    /// The window GameObjects by layer, then by window name.
    /// </summary>
    public static Dictionary<int, Dictionary<string, GameObject>> UIWindows = new Dictionary<int, Dictionary<string, GameObject>>();

    /// <summary>
    /// Told with true after the window opens and with false when it closes.
    /// </summary>
    public OnWindowChangeDelegate OnWindowChange;

    /// <summary>
    /// For windows whose lists are rebuilt: each Close also drops the registered widgets that have
    /// been destroyed since.
    /// </summary>
    public bool EnableCleanupUIComps = false;

    /// <summary>
    /// Set by the scene, as it sets the other public fields, on a window it shows from the start:
    /// such a window counts as opened until it is closed. A window laid out shut stays closed
    /// until it is opened.
    /// </summary>
    public bool OpenedInScene = false;

    private bool? myOpened = null;

    protected bool myIsOpened
    {
        get { return myOpened ?? OpenedInScene; }
        set { myOpened = value; }
    }

    // The registered widgets by kind, then by name. A name can stand for several widgets, such as
    // the label on each button, so each keeps a list.
    private Dictionary<UICompRegister.UI_COMP_KIND, Dictionary<string, List<Component>>> myUIComps =
        new Dictionary<UICompRegister.UI_COMP_KIND, Dictionary<string, List<Component>>>();

    public bool IsOpened
    {
        get { return myIsOpened; }
    }

    /// <summary>
    /// A window that its layer's scan has not met, such as one spawned from a bundle after the
    /// scan, takes its widgets as it wakes, so that its OnEnable finds them. It registers itself
    /// under its name, with its widgets' events wired, at its Start (by then a pool has named its
    /// copy), unless its spawner has registered it before, as Zone does a subzone. A subclass with
    /// its own Awake, as UISplashScreen, hides this one and has its widgets from its Start on. A
    /// scene's windows that wake before their registry are met by its scan.
    /// </summary>
    private void Awake()
    {
        if (UICompRegister.GetUICompRegisterForLayer(gameObject) == null ||
            (UIWindows.ContainsKey(gameObject.layer) && UIWindows[gameObject.layer].ContainsKey(name)))
        {
            return;
        }

        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            UICompRegister.UI_COMP_KIND kind = UICompRegister.GetUICompKind(child.gameObject);
            Component widget = child != transform ? GetWidget(child.gameObject, kind) : null;
            if (widget != null)
            {
                RegisterUIComp(kind, widget);
            }
        }
    }

    /// <summary>
    /// Registers the window that its layer's scan has not met, and its widgets with their events.
    /// </summary>
    public virtual void Start()
    {
        UICompRegister register = UICompRegister.GetUICompRegisterForLayer(gameObject);
        if (register != null &&
            (!UIWindows.ContainsKey(gameObject.layer) || !UIWindows[gameObject.layer].ContainsKey(name)))
        {
            register.SearchAndRegisterUIComponents(this);
        }
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Opening an opened window does nothing. Callers pass waitForSetting true as well as false
    /// when they want the window shown, so the base opens it either way; a window that has to
    /// wait for its settings does so in its own Open.
    /// </summary>
    public virtual void Open(bool waitForSetting = false)
    {
        if (myIsOpened)
        {
            return;
        }

        myIsOpened = true;
        gameObject.SetActive(true);

        if (OnWindowChange != null)
        {
            OnWindowChange(true);
        }
    }

    /// <summary>
    /// Closes the window even when it was never opened, as a window laid out open in its scene is.
    /// </summary>
    public virtual void Close()
    {
        myIsOpened = false;

        if (OnWindowChange != null)
        {
            OnWindowChange(false);
        }

        if (EnableCleanupUIComps)
        {
            CleanupUIComps();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches the UIAnchors of the window on or off, so that a window being moved is not pulled
    /// back to its anchored place.
    /// </summary>
    public void ActivateAnchors(bool activate = true)
    {
        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>(true);
        for (int i = 0; i < anchors.Length; i++)
        {
            anchors[i].enabled = activate;
        }
    }

    #region registry
    public void RegisterUIComp(UICompRegister.UI_COMP_KIND kind, Component uiComp)
    {
        Dictionary<string, List<Component>> compsByName;
        if (!myUIComps.TryGetValue(kind, out compsByName))
        {
            compsByName = new Dictionary<string, List<Component>>();
            myUIComps[kind] = compsByName;
        }

        List<Component> comps;
        if (!compsByName.TryGetValue(uiComp.name, out comps))
        {
            comps = new List<Component>();
            compsByName[uiComp.name] = comps;
        }

        if (!comps.Contains(uiComp))
        {
            comps.Add(uiComp);
        }
    }

    /// <summary>
    /// Drops the widgets registered under parent and destroys parent's children, so a list can be
    /// filled again. The children go at the end of the frame.
    /// </summary>
    public void RemoveAndCleanupUIComp(Transform parent)
    {
        foreach (Dictionary<string, List<Component>> compsByName in myUIComps.Values)
        {
            foreach (List<Component> comps in compsByName.Values)
            {
                comps.RemoveAll(comp => comp == null || (comp.transform != parent && IsUnder(comp.transform, parent)));
            }
        }

        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }

    public bool IsChildOfThisWindow(Transform target)
    {
        return IsUnder(target, transform);
    }

    public UIButton GetUIButton(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.BUTTON, compName, parent) as UIButton;
    }

    public UILabel GetUILabel(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.LABEL, compName, parent) as UILabel;
    }

    public UISprite GetUISprite(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.SPRITE, compName, parent) as UISprite;
    }

    public UIImageButton GetUIImageButton(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.IMAGEBUTTON, compName, parent) as UIImageButton;
    }

    public UIToggle GetUICheckbox(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.CHECKBOX, compName, parent) as UIToggle;
    }

    public UISlider GetUIProgressbar(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.PROGRESSBAR, compName, parent) as UISlider;
    }

    public UIInput GetUIInput(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.INPUT, compName, parent) as UIInput;
    }

    public UITexture GetUITexture(string compName, Transform parent = null)
    {
        return FindUIComp(UICompRegister.UI_COMP_KIND.TEXTURE, compName, parent) as UITexture;
    }

    /// <summary>
    /// The first live widget of that kind and name; with a parent, the first one under it.
    /// </summary>
    private Component FindUIComp(UICompRegister.UI_COMP_KIND kind, string compName, Transform parent)
    {
        Dictionary<string, List<Component>> compsByName;
        List<Component> comps;
        if (compName == null || !myUIComps.TryGetValue(kind, out compsByName) || !compsByName.TryGetValue(compName, out comps))
        {
            return null;
        }

        for (int i = 0; i < comps.Count; i++)
        {
            if (comps[i] != null && (parent == null || IsUnder(comps[i].transform, parent)))
            {
                return comps[i];
            }
        }
        return null;
    }

    // The widget of that kind on go, as the scans take it.
    private static Component GetWidget(GameObject go, UICompRegister.UI_COMP_KIND kind)
    {
        switch (kind)
        {
            case UICompRegister.UI_COMP_KIND.LABEL: return go.GetComponent<UILabel>();
            case UICompRegister.UI_COMP_KIND.SPRITE: return go.GetComponent<UISprite>();
            case UICompRegister.UI_COMP_KIND.BUTTON: return go.GetComponent<UIButton>();
            case UICompRegister.UI_COMP_KIND.IMAGEBUTTON: return go.GetComponent<UIImageButton>();
            case UICompRegister.UI_COMP_KIND.CHECKBOX: return go.GetComponent<UIToggle>();
            case UICompRegister.UI_COMP_KIND.PROGRESSBAR:
            case UICompRegister.UI_COMP_KIND.SLIDER: return go.GetComponent<UISlider>();
            case UICompRegister.UI_COMP_KIND.INPUT: return go.GetComponent<UIInput>();
            case UICompRegister.UI_COMP_KIND.TEXTURE: return go.GetComponent<UITexture>();
            default: return null;
        }
    }

    private void CleanupUIComps()
    {
        foreach (Dictionary<string, List<Component>> compsByName in myUIComps.Values)
        {
            foreach (List<Component> comps in compsByName.Values)
            {
                comps.RemoveAll(comp => comp == null);
            }
        }
    }

    // Whether target is parent or lies anywhere below it.
    private static bool IsUnder(Transform target, Transform parent)
    {
        for (Transform current = target; current != null; current = current.parent)
        {
            if (current == parent)
            {
                return true;
            }
        }
        return false;
    }

    public static GameObject GetWindowGameObjectWithName(string windowName)
    {
        foreach (Dictionary<string, GameObject> windows in UIWindows.Values)
        {
            GameObject window;
            if (windows.TryGetValue(windowName, out window) && window != null)
            {
                return window;
            }
        }
        return null;
    }

    public static UIWindow GetUIWindowWithName(string windowName)
    {
        GameObject window = GetWindowGameObjectWithName(windowName);
        return window != null ? window.GetComponent<UIWindow>() : null;
    }

    /// <summary>
    /// The nearest window at or above target.
    /// </summary>
    public static UIWindow FindParentUIWindow(Transform target)
    {
        for (Transform current = target; current != null; current = current.parent)
        {
            UIWindow window = current.GetComponent<UIWindow>();
            if (window != null)
            {
                return window;
            }
        }
        return null;
    }
    #endregion

    #region showing and switching
    public static void ShowParentObject(GameObject parentObject, bool show)
    {
        ShowParentObject(parentObject, show, Vector3.one);
    }

    /// <summary>
    /// Hides the object and everything under it by shrinking it, or shows it at scaleToShow.
    /// </summary>
    public static void ShowParentObject(GameObject parentObject, bool show, Vector3 scaleToShow)
    {
        if (parentObject == null)
        {
            return;
        }

        parentObject.transform.localScale = show ? scaleToShow : HIDDEN_SCALE;
    }

    public static void SwitchParentObject(GameObject objectToHide, GameObject objectToShow)
    {
        ShowParentObject(objectToHide, false);
        ShowParentObject(objectToShow, true);
    }

    public static void SwitchWindows(UIWindow windowToClose, UIWindow windowToOpen)
    {
        if (windowToClose != null)
        {
            windowToClose.Close();
        }

        if (windowToOpen != null)
        {
            windowToOpen.Open(false);
        }
    }
    #endregion

    #region message boxes, toasts and blocks
    /// <summary>
    /// The yes/no box; the callback hears which was chosen.
    /// </summary>
    public static void ShowMessagebox(string message, UIMessagebox.OnMessageboxButtonClicked delegateMessagebox = null,
                                      string title = "Notice", string yesButtonText = "Yes", string noButtonText = "No",
                                      bool allowBackKeyToClose = true)
    {
        UIMessagebox messagebox = GetUIWindowWithName(MESSAGEBOX_NAME) as UIMessagebox;
        if (messagebox == null)
        {
            LogForMissingWindow(MESSAGEBOX_NAME, title + ": " + message);
            return;
        }

        messagebox.SetMessage(message, delegateMessagebox, title, yesButtonText, noButtonText, allowBackKeyToClose);
        messagebox.Open(false);
    }

    /// <summary>
    /// The yes/no box whose yes button carries the sprite yesSpriteName, as a price does.
    /// </summary>
    public static void ShowMessagebox(string message, string yesSpriteName, UIMessagebox.OnMessageboxButtonClicked delegateMessagebox,
                                      string title = "Notice", string yesButtonText = "Yes", string noButtonText = "No")
    {
        UIMessagebox messagebox = GetUIWindowWithName(MESSAGEBOX_NAME) as UIMessagebox;
        if (messagebox == null)
        {
            LogForMissingWindow(MESSAGEBOX_NAME, title + ": " + message);
            return;
        }

        messagebox.SetMessage(message, yesSpriteName, delegateMessagebox, title, yesButtonText, noButtonText);
        messagebox.Open(false);
    }

    /// <summary>
    /// The box with a single OK button.
    /// </summary>
    public static void ShowConfirmMessagebox(string message, UIMessagebox.OnMessageboxButtonClicked delegateMessagebox = null,
                                             string title = "Notice", string okButtonText = "Ok")
    {
        UIMessagebox messagebox = GetUIWindowWithName(MESSAGEBOX_NAME) as UIMessagebox;
        if (messagebox == null)
        {
            LogForMissingWindow(MESSAGEBOX_NAME, title + ": " + message);
            return;
        }

        messagebox.SetConfirmMessage(message, delegateMessagebox, title, okButtonText);
        messagebox.Open(false);
    }

    /// <summary>
    /// A short notice that needs no answer. No window shows toasts, so it goes to the log.
    /// </summary>
    public static void ShowToast(string message)
    {
        ZENTATROLogger.Log("Toast: " + message, ZENTATROLogger.LEVEL.DISPLAY);
    }

    // The blocks are windows that take every touch while a request, a scripted event or a
    // purchase is under way.
    public static void OpenNetworkBlock()
    {
        OpenWindowWithName(NETWORK_BLOCK_NAME);
    }

    public static void CloseNetworkBlock()
    {
        CloseWindowWithName(NETWORK_BLOCK_NAME);
    }

    public static void OpenEventBlock()
    {
        OpenWindowWithName(EVENT_BLOCK_NAME);
    }

    public static void CloseEventBlock()
    {
        CloseWindowWithName(EVENT_BLOCK_NAME);
    }

    public static void OpenIAPBlock()
    {
        OpenWindowWithName(IAP_BLOCK_NAME);
    }

    public static void CloseIAPBlock()
    {
        CloseWindowWithName(IAP_BLOCK_NAME);
    }

    private static void OpenWindowWithName(string windowName)
    {
        UIWindow window = GetUIWindowWithName(windowName);
        if (window != null)
        {
            window.Open(false);
        }
    }

    private static void CloseWindowWithName(string windowName)
    {
        UIWindow window = GetUIWindowWithName(windowName);
        if (window != null && window.IsOpened)
        {
            window.Close();
        }
    }

    private static void LogForMissingWindow(string windowName, string text)
    {
        ZENTATROLogger.Log(windowName + " (no window): " + text, ZENTATROLogger.LEVEL.DISPLAY);
    }
    #endregion
}
