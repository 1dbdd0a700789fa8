// Stand-in for DarkTonic MasterAudio's sound group variation, written from the game's calls: one
// sounding of a group. It plays nothing and sounds until it is stopped.
using System.Collections;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class SoundGroupVariation
    {
        private readonly string myGroupName;

        public SoundGroupVariation(string groupName)
        {
            myGroupName = groupName;
        }

        public bool IsPlaying { get; private set; } = true;

        internal void Stop()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// A coroutine for the caller to run: once the sound ends it sends "SoundFinished" with the
        /// group name to the caller.
        /// </summary>
        public IEnumerator DetectSoundFinished(MonoBehaviour caller)
        {
            while (IsPlaying)
            {
                yield return null;
            }
            if (caller != null)
            {
                caller.SendMessage("SoundFinished", myGroupName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
