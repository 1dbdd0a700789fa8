/*
 * Base step of a result sequence: PlayContent only stores the manager, and subclasses override
 * both hooks.
 */
using UnityEngine;
using System.Collections;

public class BaseEventScene 
{
	public ResultManager manager;

	public virtual IEnumerator PlayContent( ResultManager resultManager )
	{
		manager = resultManager;
		yield break;
	}

	public virtual void OnButtonClick(UIButton button )
	{
	}
}
