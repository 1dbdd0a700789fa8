// Stand-in for NGUI's UIDragScrollView, written from the game's calls: put on an item of a scroll
// view, a drag on the item drags the scroll view while this component is enabled.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    // The scroll view dragged; the nearest one above the item when not set.
    public UIScrollView scrollView;

    void OnDrag(Vector2 delta)
    {
        if (!enabled)
        {
            return;
        }
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
        if (scrollView != null)
        {
            scrollView.Drag(delta);
        }
    }
}
