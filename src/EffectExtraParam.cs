/*
 * Holds a start time and start and end offsets, with no behavior.
 */
using UnityEngine;

public class EffectExtraParam : MonoBehaviour
{
	public float StartTime;

	public Vector3 OffsetStartPoint;

	public Vector3 OffsetEndPoint;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
