// Stand-in for NGUI's UITexture, written from the game's calls: a widget showing a texture, or
// the part of it that uvRect gives. Nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    // Takes the texture's own size.
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            SetDimensions(mainTexture.width, mainTexture.height);
        }
    }
}
