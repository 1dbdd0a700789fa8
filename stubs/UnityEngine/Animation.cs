// Stand-in for the Unity engine's animation classes (Animation, AnimationState, AnimationClip,
// AnimationInfo, Animator), written from the game's calls. Nothing moves: a playing state only keeps
// time on the frame loop's clock until its clip's length has passed (clips made here are empty,
// length 0, unless given one), so isPlaying and time read back truly.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        readonly Animation m_owner;
        float m_startTime;
        float m_pausedTime;
        bool m_enabled;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        // Seconds into the clip.
        public float time
        {
            get { return m_enabled ? (Time.time - m_startTime) * speed : m_pausedTime; }
            set
            {
                m_pausedTime = value;
                m_startTime = Time.time - value / (speed == 0f ? 1f : speed);
            }
        }

        // Still going: looping clips go on until stopped, others until their length has passed.
        internal bool IsRunning
        {
            get
            {
                if (!m_enabled) return false;
                WrapMode mode = wrapMode == WrapMode.Default ? m_owner.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                return time < length;
            }
        }

        internal void Start()
        {
            m_enabled = true;
            time = 0f;
        }

        internal void Stop()
        {
            m_enabled = false;
            m_pausedTime = 0f;
        }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        // Plays the default clip each time the object wakes, as the engine's default setting does.
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get { return m_states.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return m_states.Exists(s => s.IsRunning); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.IsRunning;
        }

        void AddClip(AnimationClip clip, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState(this, clip, newName));
        }

        // A copy made by Instantiate holds the original's clips under their names.
        internal void CopyClips(Animation original)
        {
            foreach (AnimationState s in original.m_states) AddClip(s.clip, s.name);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        // Stops the other states and starts this one from its beginning.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_states)
                if (s != state) s.Stop();
            state.Start();
            return true;
        }

        // Nothing is blended: the new state simply takes over.
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
    }

    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public struct AnimationInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    // Holds its parameters; no state machine runs, so no clip is ever current.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public bool GetBool(string name) { bool v; return m_bools.TryGetValue(name, out v) && v; }
        public void SetBool(string name, bool value) { m_bools[name] = value; }

        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return new AnimationInfo[0]; }
    }
}
