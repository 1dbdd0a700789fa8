// Stand-in for NGUI's TweenRotation, written from the game's calls: tweens the object's local
// rotation between two sets of Euler angles (degrees).
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(from + (to - from) * factor);
    }
}
