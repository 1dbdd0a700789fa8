/*
 * On every enable, rewinds each tweener on this object and replays it forward.
 */
using UnityEngine;

public class TweenReset : MonoBehaviour {

	void Start ()
	{

	}
	
	void OnEnable()
	{
		UITweener[] tObjs = gameObject.GetComponents<UITweener>();
		foreach(UITweener t in tObjs) 
		{
		t.ResetToBeginning();
		t.PlayForward();
		}
	}
	

}
