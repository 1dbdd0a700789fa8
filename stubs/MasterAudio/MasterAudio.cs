// Stand-in for DarkTonic MasterAudio, written from the game's calls. The component sits on the
// GameObject named "MasterAudio" (SoundManager is put beside it); its child objects are the
// sound groups, by name. It holds the buses and which groups are sounding, and plays nothing.
// persistBetweenScenes is the inspector setting that keeps the object across scene loads.
// The game names this class, GroupBus and PlaySoundResult without a namespace.
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    public List<GroupBus> groupBuses = new List<GroupBus>();

    public bool persistBetweenScenes = false;

    private static MasterAudio myInstance;

    private readonly Dictionary<string, SoundGroupVariation> myPlaying = new Dictionary<string, SoundGroupVariation>();

    /// <summary>The sound groups: the names of this object's children.</summary>
    public List<string> GroupNames
    {
        get
        {
            List<string> names = new List<string>();
            for (int i = 0; i < transform.childCount; i++)
            {
                names.Add(transform.GetChild(i).name);
            }
            return names;
        }
    }

    void Awake()
    {
        myInstance = this;
        if (persistBetweenScenes)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnDestroy()
    {
        if (myInstance == this)
        {
            myInstance = null;
        }
    }

    /// <summary>
    /// Starts the group's sound. A group sounds one at a time: a new play stops the one before.
    /// An unknown group, or no MasterAudio in the scene, plays nothing.
    /// </summary>
    public static PlaySoundResult PlaySound(string sType, Transform sourceTrans = null)
    {
        PlaySoundResult result = new PlaySoundResult();
        if (myInstance == null || sType == null || !myInstance.GroupNames.Contains(sType))
        {
            return result;
        }
        StopAllOfSound(sType);
        SoundGroupVariation variation = new SoundGroupVariation(sType);
        myInstance.myPlaying[sType] = variation;
        result.SoundPlayed = true;
        result.ActingVariation = variation;
        return result;
    }

    public static void StopAllOfSound(string sType)
    {
        SoundGroupVariation variation;
        if (myInstance != null && myInstance.myPlaying.TryGetValue(sType, out variation))
        {
            variation.Stop();
            myInstance.myPlaying.Remove(sType);
        }
    }
}
