/*
 * Window that tints the scene through its sprite_SceneColor sprite, reached through a static
 * instance set by the first Start. ChangeSceneColor either sets the colour at once or tweens it
 * with iTween under the name ChangeSceneColor, and stops any earlier tween of that name first so
 * that two never run together.
 */
using UnityEngine;

public class MainBackground : UIWindow 
{
	private static MainBackground Singleton;

	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	
	public MainBackground()
	{
	}
	
	//internal method
	public override void Start()
	{
		// A second instance logs a warning and skips base.Start, so the first one stays the static
		// instance.
		if(Singleton != null)
		{
			ZENTATROLogger.Log("Same kind UIWindow already existed", ZENTATROLogger.LEVEL.WARNING);
			return;
		}

		Singleton = this;

		base.Start();
	}

	public override void Update ()
	{
		base.Update ();
	}
	
	void Init()
	{
		if(myWindow == null)
		{
			myWindow = this;
		}
		
		if(myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
		}
	}

	public static void ChangeSceneColor(Color toColor, bool useEffect = false, float time = .5f)
	{
		// Returns early when the sprite already has the target colour.
		if(Singleton.GetUISprite("sprite_SceneColor").color.Equals(toColor))
			return;

		if(useEffect)
			Singleton.StartChangeSceneColor(toColor, time);
		else
		{
			iTween.StopByName(Singleton.GetUISprite("sprite_SceneColor").gameObject, "ChangeSceneColor");
			Singleton.GetUISprite("sprite_SceneColor").color = toColor;
		}
	}
	

	public void StartChangeSceneColor(Color toColor, float time)
	{
		iTween.StopByName(Singleton.GetUISprite("sprite_SceneColor").gameObject, "ChangeSceneColor");

		// iTween calls OnChangeSceneColor on this object on every update with the interpolated
		// colour.
		iTween.ValueTo (Singleton.GetUISprite("sprite_SceneColor").gameObject,
		                iTween.Hash (
				"name", "ChangeSceneColor", 
				"from", Singleton.GetUISprite("sprite_SceneColor").color,
				"to", toColor,
				"time", time,
				"onupdatetarget", gameObject,
				"onupdate", "OnChangeSceneColor",
				"oncomplete", "OnCompleteChangeSceneColor"
				));
	}
	
	public void OnChangeSceneColor(Color toColor)
	{
		Singleton.GetUISprite("sprite_SceneColor").color = toColor;
	}
	
	public void OnCompleteChangeSceneColor ()
	{
	}
}
