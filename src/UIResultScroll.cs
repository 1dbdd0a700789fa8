using System;
using UnityEngine;

public class UIResultScroll : UIWindow
{
	public enum UIHenchInfoFor
	{
		NONE = 0,
		FOR_STORE,
	}
	
	public UIHenchInfoFor WindowFor;
	public UIButtonHenchSlot material1 = null;
	public UIButtonHenchSlot material2 = null;
	public UIButtonHenchSlot resultHench = null;
	
	private UIWindow myWindow;
	private UICompRegister myUIRegiter;
	
	private bool myIsCompelete = false;
	
	public bool getCompelete{
		get{
			return myIsCompelete;
		}
	}
	
	public override void Start()
	{
		Init();
	}
	
	private void Init()
	{
		if(myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = new UIWindow.OnWindowChangeDelegate(UpdateValues);
			myWindow.EnableCleanupUIComps = true;
		}
		
		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(new UICompRegister.OnButtonClickDelegate(OnButtonClick));
		}
	}
	
	private void OnDestroy()
	{	
	}
	
	#if !UNITY_FLASH
	public override void Update()
	{
		base.Update();
	
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			return;
		}
	}
	#endif
	
	public override void Close()
	{
		base.Close();
	}
	
	private void UpdateValues(bool _isOpening)
	{
		if(_isOpening)
		{}
		else	
		{}
	}
	
	private void OnButtonClick(UIButton _button)
	{
		if(GetUIButton("button_detectFullscreenPress") == _button && WindowFor == UIHenchInfoFor.FOR_STORE)
		{
			UIStore.GetUIStore().EndResultEvent();
			myWindow.Close();
		}
	}
	
	public void setInfo(string _material1, string _material2, string _resultHench, UIHenchInfoFor _windowFor = UIHenchInfoFor.NONE)
	{
		material1.GetComponent<UIButtonHenchSlot>().SetType( UIButtonHenchSlot.Type.IsFilled , _material1);
		material2.GetComponent<UIButtonHenchSlot>().SetType( UIButtonHenchSlot.Type.IsFilled , _material2);
		resultHench.GetComponent<UIButtonHenchSlot>().SetType( UIButtonHenchSlot.Type.IsFilled , _resultHench);
		
		WindowFor = _windowFor;
	}
}
