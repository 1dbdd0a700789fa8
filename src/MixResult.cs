/*
 * Window that plays a mix result effect and then passes the mixed hench to UIHenchInfo. SetInfo
 * has to be called before opening: when the window-change callback reports opening, UpdateValues
 * starts RunningMixResult, which spawns the effect prefab, waits for its animation, destroys it
 * and switches windows. Tapping Button_Tap stops the coroutine and goes straight to the info
 * window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MixResult : UIWindow 
{
	public UIHenchInfo.UIHenchInfoFor OpenHenchInfoFor;

	public GameObject PrefabMixResult;

	HenchUserData myMixedHench;
	UIWindow myWindow;
	UICompRegister myUIRegiter;

	GameObject mixResultEffect;
	
	public MixResult()
	{
	}
	
	//internal method
	public override void Start()
	{
		base.Start();

		Init();
	}

	void OnDestroy()
	{
	}

	public override void Open(bool waitForSetting = false)
	{
		base.Open(waitForSetting);
	}

	public UIWindow GetUIWindow()
	{
		return myWindow;
	}

	public void SetInfo(UIHenchInfo.UIHenchInfoFor openFor, HenchUserData mixedHench)
	{
		OpenHenchInfoFor = openFor;

		myMixedHench = mixedHench;
	}
	
	void Init()
	{
		if(myWindow == null)
		{
			myWindow = GetComponent<UIWindow>();
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if(myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
		}
	}
	
	void UpdateValues(bool isOpening)
	{
		if(isOpening)
		{
			// With no mixed hench set, opening only logs an error and no effect plays.
			if(myMixedHench == null)
			{
				ZENTATROLogger.Log("MixedHench hasn't been set", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			StartCoroutine("RunningMixResult");
		}
	}

	IEnumerator RunningMixResult ()
	{
		// Waits 0.75 s before spawning, polls every 0.01 s while the child animation plays, then
		// holds for another 0.5 s.
		yield return new WaitForSeconds(0.75f);
		mixResultEffect = (GameObject) Instantiate(PrefabMixResult);
		mixResultEffect.transform.parent = transform;
		Animation anim = mixResultEffect.GetComponentInChildren<Animation>();
		while(anim.isPlaying)
		{
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(.5f);
		Destroy (mixResultEffect);
		ShowHenchInfo();
	}

	void ShowHenchInfo ()
	{
		UIWindow heuchInfo = GetUIWindowWithName("UIHenchInfo");
		UIHenchInfo uiHenchInfo = heuchInfo.GetComponent<UIHenchInfo>();
		// The hench and the OpenHenchInfoFor purpose are handed over before switching, so the info
		// window opens with its data already set.
		uiHenchInfo.SetInfo(myMixedHench, OpenHenchInfoFor);
		UIWindow.SwitchWindows(myWindow, heuchInfo);
	}

	void OnButtonClick (UIButton button)
	{
		if(!myWindow.IsOpened)
		{
			return;
		}

		if(button == GetUIButton("Button_Tap"))
		{
			// Stopped by name to match its start by name, so the coroutine cannot later destroy
			// the effect or switch windows again.
			StopCoroutine("RunningMixResult");
			Destroy (mixResultEffect);
			ShowHenchInfo();
			return;
		}
	}
}
