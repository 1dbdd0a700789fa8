/*
 * Fades the UIPanel on the same GameObject from its current alpha to fully shown or fully hidden
 * with an iTween value tween. FadeScreen stores one completion delegate, stops any tween on the
 * object and starts the new one. On each step iTween calls the update callback, which copies the
 * value into the panel alpha. At the end it calls the completion callback for that kind, which
 * pins the alpha to its end value and reports the finished FadeKind to the delegate.
 */
using UnityEngine;

public class UIPanelFader : MonoBehaviour 
{

	public enum FadeKind
	{
		INVALID = 0,
		FadeIn,
		FadeOut
	}
	
	public delegate void OnEndOfFadeDelegate(FadeKind finishedFade);
	
	OnEndOfFadeDelegate myEndFadeDelegate = null;
	public float FadeTime = 0.4f;
	private float myStartPanelAlpha = 0;
	UIPanel myUIPanel = null;
	
	
	/// <summary>
	/// Looks up the UIPanel lazily and caches it in the same field that FadeScreen fills.
	/// </summary>
	public UIPanel TargetUIPanel
	{
		get 
		{
			if(myUIPanel == null)
				myUIPanel = this.GetComponent<UIPanel>();
			return myUIPanel;
		}
	}
	void Start () 
	{
		
	
	}
	
	void Update () {
	
	}
	public void FadeScreen(FadeKind fadeKind,OnEndOfFadeDelegate onEndOfFade)
	{
		if(myUIPanel == null)
			myUIPanel = this.GetComponent<UIPanel>();
		ZENTATROLogger.Log("Fade kind : " + fadeKind);
		myEndFadeDelegate = onEndOfFade;
		// Stopping first lets a new fade replace a running one. Because the start alpha is read
		// after the stop, a fade-out begun at alpha 0.6 tweens from 0.6 to 0 rather than jumping.
		iTween.Stop(gameObject);
		myStartPanelAlpha = myUIPanel.alpha;
		if(fadeKind == FadeKind.FadeIn)
		{
			iTween.ValueTo (gameObject, iTween.Hash ( "from", myStartPanelAlpha , 
			                                          "to" , 1.0f, 
			                                          "time" , FadeTime , 
			                                          "onupdatetarget", gameObject, 
			                                          "onupdate", "tweenPanelAlphaOnUpdateCallBack", 
			                                          "oncomplete", "tweenPanelAlphaOnCompleteFadeInCallBack", 
			                                          "easetype",iTween.EaseType.easeOutQuad ));                     
		 
		}
		else if(fadeKind == FadeKind.FadeOut)
		{
			iTween.ValueTo (gameObject, iTween.Hash ( "from", myStartPanelAlpha , 
			                                          "to" , 0.0f, 
			                                          "time" , FadeTime , 
			                                          "onupdatetarget", gameObject, 
			                                          "onupdate", "tweenPanelAlphaOnUpdateCallBack", 
			                                          "oncomplete", "tweenPanelAlphaOnCompleteFadeOutCallBack", 
			                                          "easetype",iTween.EaseType.easeOutQuad ));   
		
		}
		else
		{
		
		}
	
	}
	void tweenPanelAlphaOnUpdateCallBack( float newValue )
	{               
		myStartPanelAlpha = newValue;
		myUIPanel.alpha = newValue;
	} 
	void tweenPanelAlphaOnCompleteFadeInCallBack()
	{
		//alpha 풀구..
		myUIPanel.alpha = 1f;
		ZENTATROLogger.Log("FADE IN complete",ZENTATROLogger.LEVEL.DEBUG);
		if(myEndFadeDelegate != null)
			myEndFadeDelegate(FadeKind.FadeIn);
	}
	
	void tweenPanelAlphaOnCompleteFadeOutCallBack()
	{
		//alpha 제로...
		myUIPanel.alpha = 0f;
		ZENTATROLogger.Log("FADE OUT complete",ZENTATROLogger.LEVEL.DEBUG);
		if(myEndFadeDelegate != null)
			myEndFadeDelegate(FadeKind.FadeOut);
	}
}
