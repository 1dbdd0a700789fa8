// Stand-in for NGUI's UITooltip, written from the game's calls: ShowText puts a text on the
// tooltip's label and shows it; null or empty hides it.
using UnityEngine;

public class UITooltip : MonoBehaviour
{
    // The label the tooltip text is shown on.
    public UILabel text;

    private static UITooltip mInstance;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    public static void ShowText(string tooltipText)
    {
        if (mInstance == null || mInstance.text == null)
        {
            return;
        }
        mInstance.text.text = tooltipText;
        mInstance.text.enabled = !string.IsNullOrEmpty(tooltipText);
    }
}
