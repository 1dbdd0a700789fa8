/*
 * Pops the object to 1.5 times its saved local x and y scale over 0.2 s, then iTween calls Endpop
 * to shrink it back, so a scale of 2 goes to 3 and back to 2.
 */
using UnityEngine;

public class CollectedRuneEffect : MonoBehaviour
{
	private float x;

	private float y;

	public void ShowPopEffect()
	{
		// The scale is re-read on each call, so calling again mid-pop takes the enlarged size as
		// the base.
		x = base.transform.localScale.x;
		y = base.transform.localScale.y;
		iTween.ScaleTo(base.gameObject, iTween.Hash("islocal", true, "x", x * 1.5f, "y", y * 1.5f, "easetype", iTween.EaseType.linear, "time", 0.2f, "onComplete", "Endpop", "oncompletetarget", base.gameObject));
	}

	private void Endpop()
	{
		iTween.ScaleTo(base.gameObject, iTween.Hash("islocal", true, "x", x, "y", y, "easetype", iTween.EaseType.linear, "time", 0.2f));
	}
}
