/*
 * Draws one recipe slot: a foreground sprite for question-mark or blank states, the creature
 * thumbnail, its race icon, a row of rarity stars, and level and status labels. The overload that
 * takes a creature record handles mystery, blank, filled and in-use slots. The overload that takes
 * a creature ID handles only creatures the player lacks. In the creature-record overload, the
 * result slot SLOTC never gets a race icon or a level.
 */
using UnityEngine;

public class UIMixRecipeSlot : MonoBehaviour
{
	public enum MixSlotType
	{
		NONE = 0,
		Mystery,
		Fill,
		NonFill,
		DontHave,
		InUse
	}

	public UISprite sprite_Foreground;
	public UISprite sprite_hench;
	public UISprite sprite_race;
	public UISprite[] sprite_star;
	public UILabel label_lv;
	public UILabel label_required;
	
	public void setInfo(UIMixRecipeData.Slots slot, MixSlotType type, HenchUserData data = null)
	{
		// Mystery and NonFill change only the foreground, leaving the thumbnail and labels as they
		// were.
		if(type == MixSlotType.Mystery)
		{
			sprite_Foreground.enabled = true;
			sprite_Foreground.spriteName = string.Format("img_question");
		}
		else if(type == MixSlotType.NonFill)
		{
			sprite_Foreground.enabled = true;
			sprite_Foreground.spriteName = string.Format("bg_blankHenchSlot");
		}
		else if(type == MixSlotType.Fill)
		{			
			sprite_Foreground.enabled = false;
			// Both the atlas and the sprite name come from the thumbnail ID.
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
			sprite_hench.spriteName = string.Format(data.GetThumbnailID());
			sprite_hench.color = Color.white;
			
			// The race icon is hidden first and shown again only for ingredient slots, so the
			// result slot never keeps an old icon.
			setHenchRace(HenchData.HenchRace.INVALID);
			setHenchRarity((int)data.Rarity);
			if(slot != UIMixRecipeData.Slots.SLOTC)
			{
				setHenchRace(data.Race);
			
				// A creature at its maximum level shows Max in yellow instead of a number.
				if(data.Level == data.MaxLevel)
				{
					label_lv.text = string.Format("Max");
					label_lv.color = Color.yellow;
				}
				else 
				{
					label_lv.text = data.Level.ToString();
					label_lv.color = Color.white;
				}
			}
		}
		else if(type == MixSlotType.InUse)
		{
			sprite_Foreground.enabled = false;
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
			sprite_hench.spriteName = string.Format(data.GetThumbnailID());
			// An in-use creature is greyed out, its stars are hidden, and it is labelled as in
			// use.
			sprite_hench.color = Color.gray;
			setHenchRace(HenchData.HenchRace.INVALID);
			setHenchRarity(0);
			if(slot != UIMixRecipeData.Slots.SLOTC)
			{
				setHenchRace(data.Race);				
			
				if(data.Level == data.MaxLevel)
				{
					label_lv.text = string.Format("Max");
					label_lv.color = Color.yellow;
				}
				else 
				{
					label_lv.text = data.Level.ToString();
					label_lv.color = Color.white;
				}
			}
			label_required.text = LocalizeUILabel.Get("LABEL_INUSE", "UI_LABEL");
		}
	}
	
	public void setInfo(UIMixRecipeData.Slots slot, MixSlotType type, string name)
	{
		if(type == MixSlotType.DontHave)
		{
			setHenchRace(HenchData.HenchRace.INVALID);
			// With no owned record, the thumbnail name is built from icon_ followed by the ID.
			string thumbnailID = string.Format("{0}{1}","icon_", name);
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(thumbnailID);
			sprite_hench.spriteName = string.Format(thumbnailID);
			sprite_hench.color = Color.gray;

			sprite_Foreground.enabled = false;
			if(slot != UIMixRecipeData.Slots.SLOTC)
			{
				label_required.text = LocalizeUILabel.Get("LABEL_REQUIRED", "UI_LABEL");
				setHenchRarity(0);
			}
		}
	}

	/// <summary>
	/// Each of six races maps to its own icon; any other value, including INVALID, hides the icon.
	/// </summary>
	private void setHenchRace(HenchData.HenchRace race)
	{
		sprite_race.enabled = true;
		if(race == HenchData.HenchRace.DRAGON)
		{
			sprite_race.spriteName = string.Format("icon_hench_dragon");
		}
		else if(race == HenchData.HenchRace.DEVIL)
		{
			sprite_race.spriteName = string.Format("icon_hench_devil");
		}
		else if(race == HenchData.HenchRace.NATURE)
		{
			sprite_race.spriteName = string.Format("icon_hench_nature");
		}
		else if(race == HenchData.HenchRace.AQUA)
		{
			sprite_race.spriteName = string.Format("icon_hench_aqua");
		}
		else if(race == HenchData.HenchRace.ELEMENTAL)
		{
			sprite_race.spriteName = string.Format("icon_hench_elemental");
		}
		else if(race == HenchData.HenchRace.MACHINE)
		{
			sprite_race.spriteName = string.Format("icon_hench_machine");
		}
		else
		{
			sprite_race.enabled = false;
		}
	}

	/// <summary>
	/// Zero or less hides the whole star row; otherwise it is shown with stars 0 to rarity-1 on.
	/// </summary>
	private void setHenchRarity(int rarity)
	{
		if(rarity <=0)
		{
			// The first star's parent is shown or hidden as the whole star row.
			UIWindow.ShowParentObject(sprite_star[0].transform.parent.gameObject, false);
		}
		else
		{
			UIWindow.ShowParentObject(sprite_star[0].transform.parent.gameObject, true);
			for(int i=0 ; i < sprite_star.Length; i++)
			{
				// With rarity 3 and five stars, stars 0 to 2 are on and stars 3 and 4 are off; a
				// rarity above the star count lights them all.
				sprite_star[i].enabled = i < rarity; 
			}
		}
	}
}
