/*
 * Destroys its object once the lifetime from EffectManager has passed, detaching it from its
 * parent first; disabling the object destroys it at once.
 */
using System.Collections;
using UnityEngine;

public class EffectLife : MonoBehaviour
{
	private float life;

	private void Start()
	{
		life = EffectManager.GetEffectLifeTime(base.gameObject);
		StartCoroutine(End());
	}

	private void OnDisable()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private IEnumerator End()
	{
		yield return new WaitForSeconds(life);
		base.gameObject.transform.parent = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
