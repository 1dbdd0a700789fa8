// Stand-in for NGUI's UISprite, written from the game's calls: a widget showing one sprite of an
// atlas by name, with a fill amount. Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;

    private float mFillAmount = 1f;

    // Part of the sprite shown, 0 to 1.
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    // Takes the size the sprite has in its atlas.
    public override void MakePixelPerfect()
    {
        UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (data != null)
        {
            SetDimensions(data.width, data.height);
        }
    }
}
