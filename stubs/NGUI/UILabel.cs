// Stand-in for NGUI's UILabel, written from the game's calls: a widget holding its text and its
// effect style. Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow
    }

    public Effect effectStyle = Effect.None;

    private string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    // The printed text's size, with no font to measure it by: x is the longest line's length in
    // characters and y the number of lines.
    public Vector2 relativeSize
    {
        get
        {
            if (mText.Length == 0)
            {
                return new Vector2(0f, 0f);
            }
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                if (line.Length > longest)
                {
                    longest = line.Length;
                }
            }
            return new Vector2(longest, lines.Length);
        }
    }
}
