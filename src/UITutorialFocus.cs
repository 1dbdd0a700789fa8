/*
 * Shows a tutorial focus window that frames a target control with a texture sized from that
 * control's box collider. Static ShowFocus stores a position, a local offset and a scale in static
 * fields, then either refreshes the open window or opens it; Open applies the stored values
 * through SetFocus before the base opening runs. For a named control, the position is its
 * transform position, the offset is its collider center and the scale is its collider size times
 * ScaleRateToBoxColliderSize. For raw coordinates the scale is given and the offset is zero. The
 * window is drawn just above UIMessagebox when the target window is one.
 */
using UnityEngine;

public class UITutorialFocus : UIWindow
{
	public static Vector2 PointingAt = Vector2.zero;
	/// <summary>
	/// Added in the frame's local space after the world position has been placed.
	/// </summary>
	public static Vector2 PointingAtLocalOffset = Vector2.zero;
	public static Vector2 ScaleToSet = Vector2.one;
	public static bool IsForMessagebox = false;

	public const string UIName = "UITutorialFocus";

	/// <summary>
	/// Converts collider size to frame scale: a 250 by 100 collider gives a scale of 2 by 0.8.
	/// </summary>
	public const float ScaleRateToBoxColliderSize = 0.008f;
	
	private UIWindow myWindow = null;
	private UICompRegister myUIRegister = null;
	/// <summary>
	/// Panel depth captured on the first Init, used whenever the target is not a message box.
	/// </summary>
	private int myDefaultDepth = -1;

	public bool StartTest = false;
	public string TargetUIWindowName;
	public string TargetUIName;
	
	public override void Start()
	{
		Init();
		
		base.Start();

	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void Open(bool waitForSetting = false)
	{
		SetFocus();
	
		base.Open(waitForSetting);
	}
	
	private void Init()
	{
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;

			myDefaultDepth = GetComponent<UIPanel>().depth;
		}
		if (myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
		}
	}
	
	private void UpdateValues(bool isOpening)
	{
		if (isOpening)
		{
		}
	}
	
	private void SetFocus()
	{
		UITexture arrowTexture = GetUITexture("texture_focus");
		Transform arrowTrans = arrowTexture.transform.parent;
		
		// Sets the world x and y while keeping z, then applies the scale, then nudges the frame by
		// the offset in local units.
		arrowTrans.position = new Vector3(	PointingAt.x,	
											PointingAt.y,
											arrowTexture.transform.position.z);
		
		arrowTrans.localScale = ScaleToSet;
		
		// Assigning a Vector2 to localPosition sets z to 0.
		arrowTrans.localPosition = new Vector2(	arrowTrans.localPosition.x + PointingAtLocalOffset.x,
												arrowTrans.localPosition.y + PointingAtLocalOffset.y);

		// Raised one depth above the message box panel so the frame is drawn over it; otherwise
		// the default depth is restored.
		if (IsForMessagebox) GetComponent<UIPanel>().depth = UIWindow.GetUIWindowWithName("UIMessagebox").GetComponent<UIPanel>().depth + 1;
		else GetComponent<UIPanel>().depth = myDefaultDepth;
	}
	
	
	
	public static bool ShowFocus(string targetUIWindowName, string targetUIName)
	{
		UIWindow targetWindow = UIWindow.GetUIWindowWithName(targetUIWindowName);
		if (targetWindow == null)
		{
			return false;
		}
		
		// Set before the name check, so it changes even when the call then returns false.
		IsForMessagebox = targetWindow.GetType() == typeof(UIMessagebox);
		
		// Names are expected as kind_name: Button_ok gives BUTTON. A name without an underscore
		// returns false, and an unknown prefix makes Enum.Parse throw.
		string[] ui_kindString = targetUIName.Split('_');
		if (ui_kindString.Length <= 1)
		{
			return false;
		}
		UICompRegister.UI_COMP_KIND ui_kind = (UICompRegister.UI_COMP_KIND)System.Enum.Parse(typeof(UICompRegister.UI_COMP_KIND),
		                                                                                     ui_kindString[0].ToUpper());
		Vector3 targetPos = new Vector3();
		// default scale set
		Vector2 targetBoxColliderSize = new Vector2();
		// Every matched case assigns this from the target's BoxCollider, which therefore must
		// exist; the default case returns before its center is read.
		BoxCollider boxCollider = null;
		switch (ui_kind)
		{
		case UICompRegister.UI_COMP_KIND.BUTTON:
		{
			UIButton targetButton = targetWindow.GetUIButton(targetUIName);
			targetPos = targetButton.transform.position;

			boxCollider = targetButton.GetComponent<BoxCollider>();
			targetBoxColliderSize = new Vector2(boxCollider.size.x, boxCollider.size.y);
			// A button collider of 200 by 60 gives a frame scale of 1.6 by 0.48.
			targetBoxColliderSize = targetBoxColliderSize * ScaleRateToBoxColliderSize;
		}
			break;
		case UICompRegister.UI_COMP_KIND.CHECKBOX:
		{
			UIToggle targetCheckbox = targetWindow.GetUICheckbox(targetUIName);
			targetPos = targetCheckbox.transform.position;

			boxCollider = targetCheckbox.GetComponent<BoxCollider>();
			targetBoxColliderSize = new Vector2(boxCollider.size.x, boxCollider.size.y);
			targetBoxColliderSize = targetBoxColliderSize * ScaleRateToBoxColliderSize;
		}
			break;
		case UICompRegister.UI_COMP_KIND.INPUT:
		{
			UIInput targetInput = targetWindow.GetUIInput(targetUIName);
			targetPos = targetInput.transform.position;

			boxCollider = targetInput.GetComponent<BoxCollider>();
			targetBoxColliderSize = new Vector2(boxCollider.size.x, boxCollider.size.y);
			targetBoxColliderSize = targetBoxColliderSize * ScaleRateToBoxColliderSize;
		}
			break;
		case UICompRegister.UI_COMP_KIND.IMAGEBUTTON:
		{
			UIImageButton targetImageButton = targetWindow.GetUIImageButton(targetUIName);
			targetPos = targetImageButton.transform.position;

			boxCollider = targetImageButton.GetComponent<BoxCollider>();
			targetBoxColliderSize = new Vector2(boxCollider.size.x, boxCollider.size.y);
			targetBoxColliderSize = targetBoxColliderSize * ScaleRateToBoxColliderSize;
		}
			break;
		case UICompRegister.UI_COMP_KIND.PROGRESSBAR:
		{
			UIProgressBar targetProgressbar = targetWindow.GetUIProgressbar(targetUIName);
			targetPos = targetProgressbar.transform.position;

			boxCollider = targetProgressbar.GetComponent<BoxCollider>();
			targetBoxColliderSize = new Vector2(boxCollider.size.x, boxCollider.size.y);
			targetBoxColliderSize = targetBoxColliderSize * ScaleRateToBoxColliderSize;
		}
			break;
		default:
		{
			ZENTATROLogger.Log("Can't find ui kind for " + targetUIName, ZENTATROLogger.LEVEL.ERROR);
			return false;
		}
		}
		
		UIWindow arrowWindow = UIWindow.GetUIWindowWithName(UIName);
		PointingAt = new Vector2(targetPos.x, targetPos.y);
		// The collider center offsets the frame so it sits on the collider rather than on the
		// transform origin.
		PointingAtLocalOffset = new Vector2(boxCollider.center.x, boxCollider.center.y);

		ScaleToSet = targetBoxColliderSize;
		
		if (arrowWindow.IsOpened)
			((UITutorialFocus)arrowWindow).SetFocus();
		else
			arrowWindow.Open();
		
		return true;
	}
	
	public static bool ShowFocus(float xPos, float yPos)
	{
		// Scale one shows the focus texture at its own size.
		return ShowFocus(xPos, yPos, Vector2.one);
	}
	
	/// <summary>
	/// The local offset is cleared, so the focus sits exactly at the given position.
	/// </summary>
	public static bool ShowFocus(float xPos, float yPos, Vector2 scale)
	{
		UIWindow arrowWindow = UIWindow.GetUIWindowWithName(UIName);
		
		PointingAt = new Vector2(xPos, yPos);
		PointingAtLocalOffset = Vector2.zero;
		ScaleToSet = scale;
		if (arrowWindow.IsOpened)
			((UITutorialFocus)arrowWindow).SetFocus();
		else
			arrowWindow.Open();
		
		return true;
	}

	public static void CloseFocus()
	{
		// Closes the window found by name; the static fields keep their values until the next
		// ShowFocus.
		UIWindow.GetUIWindowWithName(UIName).Close();
	}
}
