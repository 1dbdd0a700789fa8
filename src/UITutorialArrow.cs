/*
 * Shows a tutorial arrow window that points at a screen position held in static fields. Static
 * ShowArrow either finds a named control in a named window or takes raw coordinates, and stores
 * the position. It then repositions the arrow if it is already open, or opens it; Open places the
 * arrow before the base opening runs. When the target window is a UIMessagebox, the arrow panel is
 * drawn one depth above that message box; otherwise it uses the depth recorded on the first Init.
 */
using UnityEngine;

public class UITutorialArrow : UIWindow
{
	public static float TimeToShow = 4.0f;
	public static Vector2 PointingAt = Vector2.zero;
	public static bool IsForMessagebox = false;
	
	private UIWindow myWindow = null;
	private UICompRegister myUIRegister = null;
	/// <summary>
	/// Panel depth captured on the first Init; it is -1 until then.
	/// </summary>
	private int myDefaultDepth = -1;
	
	public override void Start()
	{
		Init();
		
		base.Start();
		
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	private void Init()
	{
		// Guarded so that repeated calls from Start and SetArrow set up only once.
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
	
	public override void Open(bool waitForSetting = false)
	{
		SetArrow();

		base.Open(waitForSetting);
	}
	
	private void UpdateValues(bool isOpening)
	{
		if (isOpening)
		{
		}
	}
	
	private void SetArrow()
	{
		if (myWindow == null)
			Init();
		
		UISprite arrowSprite = GetUISprite("Sprite_arrow");
		// Moves the arrow's parent and keeps the sprite's own z, so only x and y change.
		arrowSprite.transform.parent.position = new Vector3(PointingAt.x,	
												PointingAt.y,
												arrowSprite.transform.position.z);
		
		if (IsForMessagebox) GetComponent<UIPanel>().depth = UIWindow.GetUIWindowWithName("UIMessagebox").GetComponent<UIPanel>().depth + 1;
		else GetComponent<UIPanel>().depth = myDefaultDepth;
	}
	
	
	
	public static bool ShowArrow(string targetUIWindowName, string targetUIName)
	{
		UIWindow targetWindow = UIWindow.GetUIWindowWithName(targetUIWindowName);
		if (targetWindow == null)
		{
			return false;
		}
		
		// Set before the name check, so it changes even when the call then returns false.
		IsForMessagebox = targetWindow.GetType() == typeof(UIMessagebox);
		
		// Names are expected as kind_name: Button_ok splits into Button and ok, and upper-cased
		// BUTTON selects the enum value. A name without an underscore returns false, and a prefix
		// that matches no enum name makes Enum.Parse throw.
		string[] ui_kindString = targetUIName.Split('_');
		if (ui_kindString.Length <= 1)
		{
			return false;
		}
		UICompRegister.UI_COMP_KIND ui_kind = (UICompRegister.UI_COMP_KIND)System.Enum.Parse(typeof(UICompRegister.UI_COMP_KIND),
																									ui_kindString[0].ToUpper());
		Vector3 targetPos = new Vector3();
		switch (ui_kind)
		{
			case UICompRegister.UI_COMP_KIND.BUTTON:
			{
				targetPos = targetWindow.GetUIButton(targetUIName).transform.position;
			}
			break;
			case UICompRegister.UI_COMP_KIND.CHECKBOX:
			{
				targetPos = targetWindow.GetUICheckbox(targetUIName).transform.position;
			}
			break;
			case UICompRegister.UI_COMP_KIND.INPUT:
			{
				targetPos = targetWindow.GetUIInput(targetUIName).transform.position;
			}
			break;
			case UICompRegister.UI_COMP_KIND.IMAGEBUTTON:
			{
				targetPos = targetWindow.GetUIImageButton(targetUIName).transform.position;
			}
			break;
			case UICompRegister.UI_COMP_KIND.PROGRESSBAR:
			{
				targetPos = targetWindow.GetUIProgressbar(targetUIName).transform.position;
			}
			break;
			default:
			{
				ZENTATROLogger.Log("Can't find ui kind for " + targetUIName, ZENTATROLogger.LEVEL.ERROR);
				return false;
			}
		}
		
		UIWindow arrowWindow = UIWindow.GetUIWindowWithName(typeof(UITutorialArrow).Name);
		// Stored before SetArrow or Open, both of which read it.
		PointingAt = new Vector2(targetPos.x, targetPos.y);
		if (arrowWindow.IsOpened)
			((UITutorialArrow)arrowWindow).SetArrow();
		else
			arrowWindow.Open();
		
		return true;
	}

	public static bool ShowArrow(float xPos, float yPos)
	{
		// Skips the target lookup, so IsForMessagebox keeps its last value.
		UIWindow arrowWindow = UIWindow.GetUIWindowWithName(typeof(UITutorialArrow).Name);
		
		PointingAt = new Vector2(xPos, yPos);
		if (arrowWindow.IsOpened)
			((UITutorialArrow)arrowWindow).SetArrow();
		else
			arrowWindow.Open();
		
		return true;
	}
	
	public static void CloseArrow()
	{
		UIWindow arrowWindow = UIWindow.GetUIWindowWithName(typeof(UITutorialArrow).Name);
		arrowWindow.Close();
	}
}
