/*
 * Draws one recipe slot in the state chosen by UIEvolveRecipeData: a question mark, a blank frame,
 * or a creature thumbnail with race icon, rarity stars and level. The first setInfo takes a player
 * creature record for Mystery, NonFill, Fill, InUse and DontMaxLevel. The string overload covers
 * DontHave, where only an ID is known and the icon name is built from it.
 */
using UnityEngine;

public class UIEvolveRecipeSlot : MonoBehaviour {

	/// <summary>
	/// NONE has no case in either overload, and each overload ignores the types the other handles,
	/// so such calls leave the slot unchanged.
	/// </summary>
	public enum EvolveSlotType
	{
		NONE = 0,
		Mystery,
		Fill,
		NonFill,
		DontHave,
		InUse,
		DontMaxLevel,
	}

	/// <summary>
	/// Covers the slot for Mystery and NonFill; it is hidden for the creature states.
	/// </summary>
	public UISprite sprite_Foreground = null;
	
	/// <summary>
	/// Renderer Sprite for hench.
	/// </summary>
	public UISprite sprite_hench = null;
	/// <summary>
	/// Renderer Sprite for hench race type.
	/// </summary>
	public UISprite sprite_race = null;
	public UISprite[] sprite_star = null;
	
	public UILabel label_lv = null;
	public UILabel label_required = null;
		
	/// <summary>
	/// data must be non-null for Fill, InUse and DontMaxLevel, which read its thumbnail, race and
	/// level. Mystery and NonFill only touch sprite_Foreground, so the thumbnail, stars and labels
	/// from earlier keep their last values.
	/// </summary>
	public void setInfo(UIEvolveRecipeData.Slots slot, EvolveSlotType type, HenchUserData data = null)
	{
		switch(type)
		{
		case EvolveSlotType.Mystery:
			
			sprite_Foreground.enabled = true;
			sprite_Foreground.spriteName = "img_question";
			break;
			
		case EvolveSlotType.NonFill:
			sprite_Foreground.enabled = true;
			sprite_Foreground.spriteName = "bg_blankHenchSlot";
			break;
			
		case EvolveSlotType.Fill:
			sprite_Foreground.enabled = false;
			
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
			sprite_hench.spriteName = data.GetThumbnailID();
			sprite_hench.color = Color.white;
			// Race is cleared first so the result slot shows no race icon; other slots set it
			// again below, and only they get a level label.
			setHenchRace(HenchData.HenchRace.INVALID);
			// Fill is the only state that shows rarity stars. It also sets the thumbnail back to
			// white after a grey state.
			setHenchRarity((int)data.Rarity);
			
			if(slot != UIEvolveRecipeData.Slots.SLOTRESULT)
			{
				setHenchRace(data.Race);
				if(data.Level == data.MaxLevel)
				{
					label_lv.text = "Max";
					label_lv.color = Color.yellow;
				}
				else
				{
					label_lv.text = data.Level.ToString();
					label_lv.color = Color.white;	
				}
			}
			break;

		case EvolveSlotType.InUse:
			sprite_Foreground.enabled = false;
			
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
			sprite_hench.spriteName = data.GetThumbnailID();
			// Gray marks a creature that cannot be used right now; Fill sets the color back.
			sprite_hench.color = Color.gray;
			setHenchRace(HenchData.HenchRace.INVALID);
			setHenchRarity(0);
			
			if(slot != UIEvolveRecipeData.Slots.SLOTRESULT)
			{
				setHenchRace(data.Race);
				if(data.Level == data.MaxLevel)
				{
					label_lv.text = "Max";
					label_lv.color = Color.yellow;
				}
				else
				{
					label_lv.text = data.Level.ToString();
					label_lv.color = Color.white;	
				}
			}
			label_required.text = LocalizeUILabel.Get("LABEL_INUSE", "UI_LABEL");
			break;
			
		case EvolveSlotType.DontMaxLevel:
			sprite_Foreground.enabled = false;
			
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
			sprite_hench.spriteName = data.GetThumbnailID();
			sprite_hench.color = Color.gray;
			setHenchRace(HenchData.HenchRace.INVALID);
			setHenchRarity(0);
			
			if(slot != UIEvolveRecipeData.Slots.SLOTRESULT)
			{
				setHenchRace(data.Race);
				if(data.Level == data.MaxLevel)
				{
					label_lv.text = "Max";
					label_lv.color = Color.yellow;
				}
				else
				{
					label_lv.text = data.Level.ToString();
					label_lv.color = Color.white;	
				}
			}
			// The required-level text is formatted with MaxLevel, the level the base must reach.
			label_required.text = string.Format(LocalizeUILabel.Get("LABEL_REQUIREDLV", "UI_LABEL"), data.MaxLevel);
			break;
		}
	}

	/// <summary>
	/// Handles only DontHave. The icon is "icon_" plus the creature ID, e.g. ID abc gives icon_abc,
	/// greyed. The required label and hidden stars apply only to non-result slots.
	/// </summary>
	public void setInfo(UIEvolveRecipeData.Slots slot, EvolveSlotType type, string name)
	{
		if(type == EvolveSlotType.DontHave)
		{
			setHenchRace(HenchData.HenchRace.INVALID);
			string spriteName = string.Format("{0}{1}", "icon_", name);
			sprite_hench.atlas = AssetBundleManager.Singleton.GetUIAtlas(spriteName);
			sprite_hench.spriteName = spriteName;
			sprite_hench.color = Color.gray;
			sprite_Foreground.enabled = false;
			if(slot != UIEvolveRecipeData.Slots.SLOTRESULT)
			{
				label_required.text = LocalizeUILabel.Get("LABEL_REQUIRED", "UI_LABEL");
				setHenchRarity(0);
			}
		}	 	
	}
	
	/// <summary>
	/// Six races have icons; any other value, including INVALID, hides the race sprite.
	/// </summary>
	private void setHenchRace(HenchData.HenchRace race)
	{
		sprite_race.enabled = true;
		
		if(race == HenchData.HenchRace.DRAGON)
		{
			sprite_race.spriteName = "icon_hench_dragon";
		}
		else if(race == HenchData.HenchRace.DEVIL)
		{
			sprite_race.spriteName = "icon_hench_devil";
		}
		else if(race == HenchData.HenchRace.NATURE)
		{
			sprite_race.spriteName = "icon_hench_nature";
		}
		else if(race == HenchData.HenchRace.AQUA)
		{
			sprite_race.spriteName = "icon_hench_aqua";
		}
		else if(race == HenchData.HenchRace.ELEMENTAL)
		{
			sprite_race.spriteName = "icon_hench_elemental";
		}
		else if(race == HenchData.HenchRace.MACHINE)
		{
			sprite_race.spriteName = "icon_hench_machine";
		}
		else
		{
			sprite_race.enabled = false;
		}
	}
	
	/// <summary>
	/// Zero or less hides the whole star group; a positive value shows it with that many stars on.
	/// </summary>
	private void setHenchRarity(int rarity)
	{
		if(rarity <= 0)
		{
			// sprite_star[0] must exist, because its parent is the group being shown or hidden.
			// With five stars and rarity 3, stars 0–2 are on and 3–4 are off.
			UIWindow.ShowParentObject(sprite_star[0].transform.parent.gameObject, false);
		}
		else
		{
			UIWindow.ShowParentObject(sprite_star[0].transform.parent.gameObject, true);
			for(int i=0; i<sprite_star.Length; i++)
			{
				sprite_star[i].enabled = i < rarity;
			}
		}
	}
}
