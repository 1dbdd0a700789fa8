// Stand-in for NGUI's UIScrollView, written from the game's calls: moves its panel's content when
// dragged and puts it back with ResetPosition.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private UIPanel mPanel;
    private Vector3 mStartPosition;
    private Vector2 mStartClipOffset;
    private bool mHasStart = false;

    // The panel on the scroll view's object.
    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    void Awake()
    {
        RememberStart();
    }

    // Moves the content by the drag; the clip region stays where it is.
    public void Drag(Vector2 delta)
    {
        RememberStart();
        transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
        if (panel != null)
        {
            panel.clipOffset = panel.clipOffset - delta;
        }
    }

    // Back to where the content was when the scroll view started, and any spring stopped.
    public void ResetPosition()
    {
        RememberStart();
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }
        transform.localPosition = mStartPosition;
        if (panel != null)
        {
            panel.clipOffset = mStartClipOffset;
        }
    }

    private void RememberStart()
    {
        if (mHasStart)
        {
            return;
        }
        mStartPosition = transform.localPosition;
        mStartClipOffset = panel != null ? panel.clipOffset : new Vector2(0f, 0f);
        mHasStart = true;
    }
}
