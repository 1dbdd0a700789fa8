using UnityEngine;

/// <summary>
/// The boss weakness tooltip of the battle scene, shown while the boss icon is pressed.
/// ShowText puts a text on its label and shows it; null or an empty text hides it.
/// </summary>
public class UIWorldBossTooltip : MonoBehaviour
{
    public UILabel LabelText;

    private static UIWorldBossTooltip mySingleton = null;

    void Awake()
    {
        mySingleton = this;
        UIWindow.ShowParentObject(gameObject, false);
    }

    void OnDestroy()
    {
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public static void ShowText(string text)
    {
        if (mySingleton == null)
        {
            return;
        }

        bool show = !string.IsNullOrEmpty(text);
        if (show && mySingleton.LabelText != null)
        {
            mySingleton.LabelText.text = text;
        }
        UIWindow.ShowParentObject(mySingleton.gameObject, show);
    }
}
