// Stand-in for NGUI's UIWidget, written from the game's calls: the base of labels, sprites and
// textures. It holds colour, alpha, depth, size and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    // Where the widget's rectangle sits against its transform's position (vertically it is
    // always centred).
    public enum Pivot
    {
        Left,
        Center,
        Right
    }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth = 0;
    public int width = 100;
    public int height = 100;

    // The alpha of the colour.
    public float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    // Sizes the widget to its content's own pixel size; a plain widget has no content.
    public virtual void MakePixelPerfect()
    {
    }

    // The widget's rectangle in its local space: bottom-left and top-right corners.
    public void GetLocalCorners(out Vector3 min, out Vector3 max)
    {
        float left = pivot == Pivot.Left ? 0f : (pivot == Pivot.Right ? -width : -width * 0.5f);
        min = new Vector3(left, -height * 0.5f, 0f);
        max = new Vector3(left + width, height * 0.5f, 0f);
    }
}
