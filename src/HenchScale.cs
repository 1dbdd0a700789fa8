using UnityEngine;

/// <summary>
/// Sits on a hench model and holds the shadow quad under it, which the battle tints by rune type.
/// </summary>
public class HenchScale : MonoBehaviour
{
    public GameObject quadShadow;
}
