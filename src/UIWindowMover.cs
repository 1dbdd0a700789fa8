/*
 * Flies a window to a world position while shrinking it to zero scale, using two iTween tweens on
 * the same GameObject. MoveTo turns off the window's anchors and the sprites and labels on the
 * ObjectToHide objects, then starts both tweens. When the move completes, OnEndMove restores the
 * anchors and those components. A coroutine then waits for the end of the frame before calling the
 * stored delegate and clearing IsMoving.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class will move window to anther position with iTween class.
/// </summary>
public class UIWindowMover : MonoBehaviour 
{
	public delegate void OnEndOfMoveDelegate();
	public float PlayTime = 0.5f;
	public GameObject[] ObjectToHide;
	private UIWindow myTargetUIWindow;
	private OnEndOfMoveDelegate myEndMoveDelegate = null;
	private bool myIsMoving = false;
	
	public bool IsMoving {get { return myIsMoving;} }
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	
	public void MoveTo(Vector3 destination , OnEndOfMoveDelegate onEndOfMove)
	{
		ZENTATROLogger.Log("Move to : " + destination);
		
		myEndMoveDelegate = onEndOfMove;
		// Stopping existing tweens lets a new move replace one in progress; only the latest
		// delegate is kept.
		iTween.Stop(gameObject);
		
		myTargetUIWindow = this.GetComponent<UIWindow>();
		// Turn off UI anchros...
		myTargetUIWindow.ActivateAnchors(false);
		SetVisibleObjectToHide(false);
		iTween.MoveTo(gameObject, iTween.Hash("name", ("Move" + myTargetUIWindow.name),
		                                      "position",new Vector3(destination.x,destination.y,transform.position.z),
		                                      "time",PlayTime,
		                                      "islocal",false,
		                                      "easetype",iTween.EaseType.easeInOutSine,
											  "onstarttarget", gameObject ,
		                                      "onstart","OnStartMove",
		                                      "oncompletetarget",gameObject,
		                                      "oncomplete","OnEndMove"));
		// The scale tween is 0.1 s shorter than the move. With the default PlayTime of 0.5, the
		// window reaches zero scale at 0.4 s and stays at that size for the last 0.1 s of the
		// move.
		iTween.ScaleTo(gameObject,iTween.Hash("name", ("Scale" + myTargetUIWindow.name), 
		                                      "scale", Vector3.zero, 
		                                      "time", PlayTime - 0.1f,
		                                      "islocal",true,
		                                      "easetype",iTween.EaseType.linear));
		myIsMoving = true;
	}
	public void SetVisibleObjectToHide(bool isVisible)
	{
		if(ObjectToHide != null && ObjectToHide.Length > 0)
		{
			UISprite sprite = null;
			UILabel  label = null;
			for(int i = 0; i < ObjectToHide.Length; ++i)
			{
				sprite = ObjectToHide[i].GetComponent<UISprite>();
				if(sprite != null)
				{
					sprite.enabled = isVisible;
				}
				label = ObjectToHide[i].GetComponent<UILabel>();
				if(label != null)
				{
					label.enabled = isVisible;
				}
			}
		}
	}
	public void OnStartMove()
	{
	}
	public void OnEndMove()
	{
		ZENTATROLogger.Log("End Move");
		myTargetUIWindow.ActivateAnchors(true);
		SetVisibleObjectToHide(true);
		StartCoroutine(FinishingMove());
	}
	private IEnumerator FinishingMove()
	{
		yield return new WaitForEndOfFrame();
		if(myEndMoveDelegate != null)
		{
			myEndMoveDelegate();
		}
		myIsMoving = false;
		
	}
}
