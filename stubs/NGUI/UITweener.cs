// Stand-in for NGUI's UITweener, written from the game's calls: the base of the tweens. Each frame
// it moves its factor from 0 (the start value) to 1 (the end value) over duration seconds, after
// delay, eased by method; the subclass applies the value. Once stops at the end, switches itself
// off and runs onFinished; Loop starts over; PingPong turns back at each end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseInOut
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor = 0f;
    private float mDirection = 1f;
    private float mDelayElapsed = 0f;
    private bool mDelayDone = false;

    // Applies the eased factor (0 start, 1 end) to the tweened value.
    protected abstract void OnUpdate(float factor, bool isFinished);

    void Update()
    {
        float delta = Time.deltaTime;
        if (!mDelayDone)
        {
            mDelayElapsed += delta;
            if (mDelayElapsed < delay)
            {
                return;
            }
            mDelayDone = true;
            delta = mDelayElapsed - delay;
        }

        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        bool finished = false;
        if (style == Style.Once)
        {
            if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)
            {
                mFactor = Mathf.Clamp01(mFactor);
                finished = true;
            }
        }
        else if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mDirection = -mDirection;
            }
            mFactor = Mathf.Clamp01(mFactor);
        }

        Sample(mFactor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            f = 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
        }
        else if (method == Method.EaseInOut)
        {
            f = (1f - Mathf.Cos(f * Mathf.PI)) * 0.5f;
        }
        OnUpdate(f, isFinished);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction (the start value playing forward, the end value
    // in reverse), showing it, with the delay to wait again.
    public void ResetToBeginning()
    {
        mFactor = mDirection > 0f ? 0f : 1f;
        mDelayElapsed = 0f;
        mDelayDone = false;
        Sample(mFactor, false);
    }

    // The tween of that type on the object (added if missing), set to play once, forward, from
    // the start, over duration seconds.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.style = Style.Once;
        comp.method = Method.Linear;
        comp.delay = 0f;
        comp.duration = duration;
        comp.mDirection = 1f;
        comp.mFactor = 0f;
        comp.mDelayElapsed = 0f;
        comp.mDelayDone = false;
        comp.enabled = true;
        return comp;
    }
}
