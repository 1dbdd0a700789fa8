/*
 * Shows a PVP reward window: setReward clears the reward grid and fills it from the reward data.
 * Nothing else happens on open or on button clicks.
 */
using UnityEngine;

public class UIPVPReward : UIWindow {
	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	public RewardGridSetter GridSetter;


	public override void Start() 
	{
		base.Start();
		Init();
		
	}
	
	private void OnDestroy()
	{
		
	}
	
	private void Init(){
		if(myWindow == null) 
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if(myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);		
		}
	}
	

	private void UpdateValues( bool isOpening )
	{
		if( isOpening )
		{
		}
	}

	private void OnButtonClick( UIButton button ) {}

	/// <summary>
	/// A null reward or an unassigned GridSetter leaves the grid as it was.
	/// </summary>
	public void setReward( NetworkComm.PVPReward reward )
	{
		if( reward != null && GridSetter != null )
		{
			GridSetter.Reset();
			GridSetter.SetInfo(this, reward);
		}
	}
}
