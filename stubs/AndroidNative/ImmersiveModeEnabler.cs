// Stand-in for the Android native plugin's ImmersiveModeEnabler, written from the game's calls:
// the component that keeps the navigation bar hidden. There is no navigation bar here.
using UnityEngine;

public class ImmersiveModeEnabler : MonoBehaviour
{
    public static ImmersiveModeEnabler Singleton { get; private set; }

    void Awake()
    {
        Singleton = this;
    }

    void OnDestroy()
    {
        if (Singleton == this)
        {
            Singleton = null;
        }
    }

    public void HideNavigationBar()
    {
    }
}
