// Stand-in for NGUI's UIPanel, written from the game's calls: holds the alpha and depth of the
// widgets under it and the clip region they are seen through. Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth = 0;

    // The clip region in the panel's space: x, y its centre, z, w its width and height.
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 0f, 0f);

    // How far the clip region is moved from baseClipRegion, against the panel's own moves when
    // its scroll view is dragged, so that the region stays in place while the content moves.
    public Vector2 clipOffset = new Vector2(0f, 0f);

    private float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    // The move that brings a rectangle (min, max in the panel's space) inside the clip region, or
    // zero if it is inside already. A panel without a clip region (zero size) keeps all inside.
    public Vector3 CalculateConstrainOffset(Vector3 min, Vector3 max)
    {
        if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f)
        {
            return Vector3.zero;
        }
        float cx = baseClipRegion.x + clipOffset.x;
        float cy = baseClipRegion.y + clipOffset.y;
        float dx = ConstrainAxis(min.x, max.x, cx - baseClipRegion.z * 0.5f, cx + baseClipRegion.z * 0.5f);
        float dy = ConstrainAxis(min.y, max.y, cy - baseClipRegion.w * 0.5f, cy + baseClipRegion.w * 0.5f);
        return new Vector3(dx, dy, 0f);
    }

    private static float ConstrainAxis(float min, float max, float regionMin, float regionMax)
    {
        // Something bigger than the region is aligned by its low edge.
        if (max - min > regionMax - regionMin || min < regionMin)
        {
            return regionMin - min;
        }
        if (max > regionMax)
        {
            return regionMax - max;
        }
        return 0f;
    }
}
