// Stand-in for NGUI's UIAtlas, written from the game's calls: the list of sprites an atlas holds.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    // The sprite of that name, or null.
    public UISpriteData GetSprite(string spriteName)
    {
        foreach (UISpriteData data in spriteList)
        {
            if (data.name == spriteName)
            {
                return data;
            }
        }
        return null;
    }

    // The names of all sprites, in the atlas's order.
    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> names = new BetterList<string>();
        foreach (UISpriteData data in spriteList)
        {
            names.Add(data.name);
        }
        return names;
    }
}
