/*
 * Fills a detail panel for one hench: name, rarity stars and frame color, level against max level,
 * experience bar, four stats, two skill icons, and the bomb and race icons. Each SetInfo call
 * first runs Init, which finds the slot button and remembers the parent window, but only on the
 * first call. Most widgets are optional and are skipped when unset; the name, experience bar and
 * stat labels must be present. Null data resets and hides the panel.
 */
using UnityEngine;

public class UIBasicHenchInfo : MonoBehaviour
{
	public HenchUserData	henchUserData;

	public UILabel			henchName;
	public  UIHenchRaritySetter henchRaritySetter;
	
	public UILabel			henchLevel;
	public UILabel			henchMaxLevel;
	public UISlider			expSlider;
	public UILabel			hpValue;
	public UILabel			atkValue;
	public UILabel			spdValue;
	public UILabel			spcValue;
	public UISprite				frameRarity;
	public UISprite				spriteSPC1;
	public UISprite				spriteSPC2;

	public UISprite				SpritePR;
	public UISprite				SpritePRType;
	public UILabel				prValue;
	public UISprite				SpriteHenchKind;

	private UIButtonHenchSlot	scriptHenchSlot;
	private UISlider			scriptExp;

	private UIWindow			myParentWindow;

	void Start()
	{
	}

	private void Init(UIWindow parentWindow)
	{
		// Both lookups run only while the cached value is null, so a later call with another
		// window keeps the first window and slot.
		if (scriptHenchSlot == null)
		{
			if (parentWindow.GetUIButton("button_henchSlot_Hench", null) != null)
			{
				scriptHenchSlot = parentWindow.GetUIButton("button_henchSlot_Hench", null).GetComponent<UIButtonHenchSlot>();
			}
		}

		if (myParentWindow == null)
		{
			myParentWindow = parentWindow;
		}
	}

	public void SetInfo(UIWindow parentWindow, HenchUserData data)
	{
		Init(parentWindow);
		
		if (data == null)
		{
			ResetInfo();
			return;
		}
		
		henchUserData = data;
		
		henchName.text = data.Name;

		if (henchRaritySetter != null)
		{
			henchRaritySetter.SetStars((int)data.Rarity);
		}

		if (frameRarity != null)
		{
			frameRarity.color = HenchData.HenchRarityColor[(int)data.Rarity];
		}


		if (henchLevel != null)
		{
			// At or above max level, the numbers and the slash are blanked and the sprite_maxLevel
			// found under the level label's parent is shown instead. Below max level, the level,
			// slash and max level text show and that sprite is hidden.
			if (data.Level >= data.MaxLevel)
			{
				henchLevel.text = string.Empty;
				if (henchMaxLevel != null)
				{
					henchMaxLevel.text = string.Empty;
				}
				if (parentWindow.GetUILabel("label_levelSlash", null) != null)
				{
					parentWindow.GetUILabel("label_levelSlash", null).text = string.Empty;
				}

				UIWindow.ShowParentObject(parentWindow.GetUISprite("sprite_maxLevel", henchLevel.transform.parent).gameObject, true);
			}
			else
			{
				henchLevel.text = data.Level.ToString();
				if (henchMaxLevel != null)
				{
					henchMaxLevel.text = data.MaxLevel.ToString();
				}
				if (parentWindow.GetUILabel("label_levelSlash", null) != null)
				{
					parentWindow.GetUILabel("label_levelSlash", null).text = "/";
				}

				UIWindow.ShowParentObject(parentWindow.GetUISprite("sprite_maxLevel", henchLevel.transform.parent).gameObject, false);
			}

		}

		if (scriptHenchSlot != null)
		{
			scriptHenchSlot.SetType(UIButtonHenchSlot.Type.IsFilled, data);
		}

		// Both values are cast to float so the bar gets a fraction; for example, 30 of 120 gives
		// 0.25.
		expSlider.value = (float)data.ExpStartFromZero / (float)data.EndExpStartFromZero;

		hpValue.text = data.HP.ToString();
		atkValue.text = data.Attack.ToString();
		spdValue.text = data.Speed.ToString();
		spcValue.text = data.Special.ToString();

		if (spriteSPC1 != null)
		{
			// Skill[0] and Skill[1] are read without a check, so the data is expected to hold at
			// least two skills whenever these sprites are assigned.
			spriteSPC1.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.Skill[0].GetThumbnailID());
			spriteSPC1.spriteName = data.Skill[0].GetThumbnailID();
		}
		if (spriteSPC2 != null)
		{
			spriteSPC2.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.Skill[1].GetThumbnailID());
			spriteSPC2.spriteName = data.Skill[1].GetThumbnailID();
		}
		if (SpritePR != null)
		{
			SpritePR.atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
			SpritePR.spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(data));
		}
		if (SpritePRType != null)
		{
			// The race name is lowercased and prefixed, so this sprite and SpriteHenchKind always
			// get the same name.
			SpritePRType.spriteName = "icon_" + (data.Race.ToString().ToLower());
		}
		if (prValue != null)
		{
			prValue.text = "" + data.BombCondition;
		}
		if (SpriteHenchKind != null)
		{
			SpriteHenchKind.spriteName = "icon_" + (data.Race.ToString().ToLower());
		}
	}

	public void ResetInfo()
	{
		// A direct ResetInfo call before any SetInfo has no stored window, so this step is skipped
		// and the max-level sprite keeps its state.
		if (myParentWindow != null && henchLevel != null)
		{
			UIWindow.ShowParentObject(myParentWindow.GetUISprite("sprite_maxLevel", henchLevel.transform.parent).gameObject, false);
		}
		

		if (henchRaritySetter != null)
		{
			henchRaritySetter.SetStars(-1);
		}

		// parent disable
		UIWindow.ShowParentObject(gameObject, false);
		
		henchUserData = null;
	}
}
