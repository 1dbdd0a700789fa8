// Stand-in for NGUI's UISpriteData, written from the game's calls: one sprite of an atlas.
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}
