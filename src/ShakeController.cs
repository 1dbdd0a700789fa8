using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes its object when hit. Setting SHAKE_IT starts a shake of ShakeNumber moves, each taking
/// ShakeTime seconds and going up to ShakeAmount off the resting place on each axis; the object
/// then goes back to where it was.
/// </summary>
public class ShakeController : MonoBehaviour
{
    public bool SHAKE_IT = false;
    public Vector3 ShakeAmount = new Vector3(0.1f, 0.1f, 0.1f);
    public int ShakeNumber = 3;
    public float ShakeTime = 0.1f;

    private bool myIsShaking = false;
    private Vector3 myRestPosition;

    void Update()
    {
        if (!SHAKE_IT)
        {
            return;
        }

        SHAKE_IT = false;
        // A new hit during a shake starts over from the same resting place.
        if (myIsShaking)
        {
            StopAllCoroutines();
            transform.localPosition = myRestPosition;
        }
        StartCoroutine(Shaking());
    }

    IEnumerator Shaking()
    {
        myIsShaking = true;
        myRestPosition = transform.localPosition;

        for (int i = 0; i < ShakeNumber; i++)
        {
            transform.localPosition = myRestPosition + new Vector3(
                Random.Range(-ShakeAmount.x, ShakeAmount.x),
                Random.Range(-ShakeAmount.y, ShakeAmount.y),
                Random.Range(-ShakeAmount.z, ShakeAmount.z));
            yield return new WaitForSeconds(ShakeTime);
        }

        transform.localPosition = myRestPosition;
        myIsShaking = false;
    }
}
