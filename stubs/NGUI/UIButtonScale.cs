// Stand-in for NGUI's UIButtonScale, written from the game's calls (added to and removed from
// buttons): while the button is pressed its target is scaled up by `pressed`, and back on release.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
    // The transform scaled; the button's own when not set.
    public Transform tweenTarget;
    public Vector3 pressed = new Vector3(1.1f, 1.1f, 1.1f);
    public float duration = 0.2f;

    private Vector3 mScale;
    private bool mStarted = false;

    void Start()
    {
        if (tweenTarget == null)
        {
            tweenTarget = transform;
        }
        mScale = tweenTarget.localScale;
        mStarted = true;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled || !mStarted)
        {
            return;
        }
        Vector3 scale = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
        TweenScale.Begin(tweenTarget.gameObject, duration, scale);
    }
}
