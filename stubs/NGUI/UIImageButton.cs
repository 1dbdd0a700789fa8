// Stand-in for NGUI's UIImageButton, written from the game's calls: the game only finds it by
// type and reaches its clicks through UIEventListener, so it holds nothing of its own.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
