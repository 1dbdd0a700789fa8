// Stand-in for NGUI's UIAnchor, written from the game's calls: the component that keeps a widget
// at a side of the screen. UIWindow.ActivateAnchors switches it on and off; it holds its enabled
// state and moves nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
