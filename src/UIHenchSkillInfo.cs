/*
 * Fills a hench's skill panel inside a parent UIWindow from its HenchUserData. Both skill buttons
 * go through SetSkillInfo, then the special rune button gets its name, description, cast value,
 * icon and a rune-type frame. Widgets are found by name under each button's transform, so the
 * window must contain these buttons and child widgets.
 */
using UnityEngine;

public class UIHenchSkillInfo : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void SetInfo(UIWindow parentWindow, HenchUserData data)
	{
		// Null data is logged as an error and no widget is changed.
		if(data == null)
		{
			ZENTATROLogger.Log("Passed data is null", ZENTATROLogger.LEVEL.ERROR);
			return;
		}

		// SetInfo reads data.Skill[0] and data.Skill[1], so Skill needs at least two entries,
		// though either entry may be null.
		Transform skill1 = parentWindow.GetUIButton("button_Skill01").transform;
		Transform skill2 = parentWindow.GetUIButton("button_Skill02").transform;
		Transform bomb = parentWindow.GetUIButton("button_SpecialRune").transform;
		
		//skill1
		SetSkillInfo(data.Skill[0], parentWindow, skill1);

		//skill2
		SetSkillInfo(data.Skill[1], parentWindow, skill2);
		
		//bomb
		parentWindow.GetUILabel("label_specialRune_name", bomb).text = LocalizeUILabel.Get(data.BombNameID, "POW_NAME");
		parentWindow.GetUILabel("label_specialRune_desc", bomb).text = LocalizeUILabel.Get(data.BombDescriptionID, "POW_DESCRIPTION");
		parentWindow.GetUILabel("label_cast_value", bomb).text = data.BombCondition.ToString();
		parentWindow.GetUISprite("sprite_icon", bomb).atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
		parentWindow.GetUISprite("sprite_icon", bomb).spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(data));

		//bomb rune type
		parentWindow.GetUISprite("sprite_cast_runetype", null).spriteName = "skills_FRAME_" + data.RaceToRuneType.ToString();
	}
	void SetSkillInfo(SkillData data, UIWindow parentWindow, Transform curParent)
	{
		// Both slots use the "label_skill1_" names; the lookup is scoped by curParent, so each
		// button has its own copies.
		parentWindow.GetUILabel("label_skill1_name", curParent).text = data == null ? "-" : LocalizeUILabel.Get(data.NameID, "SKILL_NAME");
		parentWindow.GetUILabel("label_skill1_desc", curParent).text = data == null ? "-" : LocalizeUILabel.Get(data.DescriptionID, "SKILL_DESCRIPTION");
		// A null skill keeps the icon's current atlas and shows "-" text and "0000" sprites.
		if(data != null)
			parentWindow.GetUISprite("sprite_icon", curParent).atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
		parentWindow.GetUISprite("sprite_icon", curParent).spriteName = data == null ? "0000" : data.GetThumbnailID();
		parentWindow.GetUISprite("sprite_frame1", curParent).spriteName = data == null ? "0000" : "skills_FRAME_" + data.Rune.ToString();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
