// Stand-in for NGUI's UICamera, written from the game's calls. Nothing is drawn and no device is
// read, so touches are given through the static calls below (Click, Press, Hover, Drag, Tooltip,
// TypeText). Each sends the event message to the components of the touched object, as the camera
// does when a touch hits it: UIEventListener, UIButton, UIToggle, UIInput and the game's own
// OnClick/OnPress/OnDrag/OnTooltip methods receive it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // Layers of the objects this camera sends events to.
    public LayerMask eventReceiverMask;

    private static GameObject mSelected;

    // The object touched last. Changing it tells the old one OnSelect(false) and the new one
    // OnSelect(true).
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            GameObject old = mSelected;
            mSelected = value;
            if (old != null)
            {
                Notify(old, "OnSelect", false);
            }
            if (value != null)
            {
                Notify(value, "OnSelect", true);
            }
        }
    }

    // Sends the message to every component of the object; an inactive object gets nothing.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        if (obj == null)
        {
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    // A touch reaches an active object whose collider, if it has one, is enabled, and whose button,
    // if it has one, is enabled.
    public static bool IsTouchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled)
        {
            return false;
        }
        UIButton button = go.GetComponent<UIButton>();
        return button == null || button.isEnabled;
    }

    // A tap: the object is pressed, selected, released, then clicked.
    public static void Click(GameObject go)
    {
        if (!IsTouchable(go))
        {
            return;
        }
        Notify(go, "OnPress", true);
        selectedObject = go;
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
    }

    public static void Press(GameObject go, bool isPressed)
    {
        if (IsTouchable(go))
        {
            Notify(go, "OnPress", isPressed);
        }
    }

    public static void Hover(GameObject go, bool isOver)
    {
        if (IsTouchable(go))
        {
            Notify(go, "OnHover", isOver);
        }
    }

    public static void Drag(GameObject go, Vector2 delta)
    {
        if (IsTouchable(go))
        {
            Notify(go, "OnDrag", delta);
        }
    }

    public static void Tooltip(GameObject go, bool show)
    {
        if (IsTouchable(go))
        {
            Notify(go, "OnTooltip", show);
        }
    }

    // Keys typed while the object is selected ('\b' erases one character in UIInput).
    public static void TypeText(GameObject go, string text)
    {
        if (IsTouchable(go))
        {
            Notify(go, "OnInput", text);
        }
    }
}
