// Stand-in for NGUI's UIRoot, written from the game's calls: holds the screen height the UI is
// laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
