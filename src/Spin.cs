using UnityEngine;

/// <summary>
/// Turns its object round its vertical axis, DegreesPerSecond every second.
/// </summary>
public class Spin : MonoBehaviour
{
    public float DegreesPerSecond = 30f;

    void Update()
    {
        transform.Rotate(Vector3.up, DegreesPerSecond * Time.deltaTime);
    }
}
