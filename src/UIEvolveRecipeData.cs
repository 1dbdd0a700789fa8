/*
 * Fills one recipe row. SetEvolveData resets the check flags and labels the row from its object
 * name, then either greys out an undiscovered recipe or fills all eight slots. Each slot with a
 * non-empty ID goes through SetHenchSlot, which looks up the player's copies of that creature and
 * picks one to show. It also updates isEnoughMeterial, isEnoughLevel, isAlreadyHenchUse and
 * TeamName, which UIEvolveRecipe.OnButtonClick reads to accept or refuse the recipe. Slots with an
 * empty ID are drawn as blank frames.
 */
using UnityEngine;

public class UIEvolveRecipeData : MonoBehaviour
{
	/// <summary>
	/// Order matches the recipeSlot indices (base, materials A–F, result); the casts (Slots)i and
	/// (int)Slots.X depend on it.
	/// </summary>
	public enum Slots
	{
		SLOTBASE = 0,
		SLOTA,
		SLOTB,
		SLOTC,
		SLOTD,
		SLOTE,
		SLOTF,
		SLOTRESULT,
	}
	
	/// <summary>
	/// Not assigned for an undiscovered recipe, because SetEvolveData returns before setting it.
	/// </summary>
	public HenchEvolutionData evolutionData = null;
	public UISprite sprite_bg = null;
	public UILabel labelHenchID = null;

	//씬에서 부여된 ID.
	public string ID = null;

	/// <summary>
	/// isEnoughMeterial starts true and is cleared by any base or material slot the player owns no
	/// copy of. isEnoughLevel starts false and only the base slot sets it. isAlreadyHenchUse is set
	/// when any slot's shown copy is in a team.
	/// </summary>
	public bool isEnoughMeterial = true;
	public bool isEnoughLevel = false;
	public bool isAlreadyHenchUse = false;

	/// <summary>
	/// Renderer Sprite.
	/// [0]=BASE, [1~6]= MATERIAL A~F, [7] = RESULT.
	/// </summary>
	public UIEvolveRecipeSlot[] recipeSlot = null;
	/// <summary>
	/// Plus markers between materials: material slot B shows object_plus[0] through F showing
	/// object_plus[4], so five entries are needed.
	/// </summary>
	public GameObject[] object_plus = null;

	public string TeamName = null;

	public void SetEvolveData(HenchEvolutionData data)
	{
		isEnoughMeterial = true;
		isEnoughLevel = false;
		isAlreadyHenchUse = false;

		// Uses the text after the first '_' in the object name. For button_12 the label reads
		// "Formula 12"; for button_A_3 it would read "Formula A".
		labelHenchID.text = "Formula " + this.name.Split('_')[1];
		
		//허츠 자원 가능한지 체크.

		if(data.IsDiscovered == false)
		{
			// Undiscovered: grey background, a disabled button so OnButtonClick returns early, and
			// every slot drawn as Mystery.
			sprite_bg.spriteName = "bg_fusionDim_normal_gray";
			this.GetComponent<UIButton>().enabled = false;
			for(int i = 0; i < recipeSlot.Length; i++)
			{
				recipeSlot[i].setInfo((Slots)i, UIEvolveRecipeSlot.EvolveSlotType.Mystery);
			}
			return;
		}

		// Stored before filling slots, because SetHenchSlot reads the IDs from this field rather
		// than from an argument.
		evolutionData = data;

		//BASE
		if(!data.TargetHenchID.Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTBASE, recipeSlot[(int)Slots.SLOTBASE]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTBASE].setInfo(Slots.SLOTBASE, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}

		//MATERIAL A
		if(!data.MaterialHenchID[0].Equals(string.Empty))
		{
			// MaterialHenchID needs at least six entries, one per slot A–F.
			SetHenchSlot(Slots.SLOTA, recipeSlot[(int)Slots.SLOTA]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTA].setInfo(Slots.SLOTA, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
			
		//MATERIAL B
		if(!data.MaterialHenchID[1].Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTB, recipeSlot[(int)Slots.SLOTB]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTB].setInfo(Slots.SLOTB, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
		
		//MATERIAL C
		if(!data.MaterialHenchID[2].Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTC, recipeSlot[(int)Slots.SLOTC]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTC].setInfo(Slots.SLOTC, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
		
		//MATERIAL D
		if(!data.MaterialHenchID[3].Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTD, recipeSlot[(int)Slots.SLOTD]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTD].setInfo(Slots.SLOTD, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
		
		//MATERIAL E
		if(!data.MaterialHenchID[4].Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTE, recipeSlot[(int)Slots.SLOTE]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTE].setInfo(Slots.SLOTE, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
		
		//MATERIAL F
		if(!data.MaterialHenchID[5].Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTF, recipeSlot[(int)Slots.SLOTF]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTF].setInfo(Slots.SLOTF, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
		
		//RESULT
		if(!data.ResultHenchID.Equals(string.Empty))
		{
			SetHenchSlot(Slots.SLOTRESULT, recipeSlot[(int)Slots.SLOTRESULT]);		 	
		}
		else
		{
			recipeSlot[(int)Slots.SLOTRESULT].setInfo(Slots.SLOTRESULT, UIEvolveRecipeSlot.EvolveSlotType.NonFill);
		}
	}

	private void SetHenchSlot(Slots slot, UIEvolveRecipeSlot recipeSlot)
	{
		// The switch picks which ID to look up; defaultName keeps that ID for the DontHave icon
		// when the player owns none.
		HenchUserData[] userDatas = null;
		string defaultName = null;

		switch(slot)
		{
		case Slots.SLOTBASE:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.TargetHenchID).ToArray();
			defaultName = evolutionData.TargetHenchID;
			break;
		case Slots.SLOTA:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.MaterialHenchID[0]).ToArray();
			defaultName = evolutionData.MaterialHenchID[0];
			break;
		case Slots.SLOTB:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.MaterialHenchID[1]).ToArray();
			UIWindow.ShowParentObject(object_plus[0], true);
			defaultName = evolutionData.MaterialHenchID[1];
			break;
		case Slots.SLOTC:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.MaterialHenchID[2]).ToArray();
			UIWindow.ShowParentObject(object_plus[1], true);
			defaultName = evolutionData.MaterialHenchID[2];
			break;
		case Slots.SLOTD:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.MaterialHenchID[3]).ToArray();
			UIWindow.ShowParentObject(object_plus[2], true);
			defaultName = evolutionData.MaterialHenchID[3];
			break;
		case Slots.SLOTE:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.MaterialHenchID[4]).ToArray();
			UIWindow.ShowParentObject(object_plus[3], true);
			defaultName = evolutionData.MaterialHenchID[4];
			break;
		case Slots.SLOTF:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.MaterialHenchID[5]).ToArray();
			UIWindow.ShowParentObject(object_plus[4], true);
			defaultName = evolutionData.MaterialHenchID[5];
			break;
		case Slots.SLOTRESULT:
			userDatas = HenchUserDataTable.Singleton.GetHenchUserDataWithID(evolutionData.ResultHenchID).ToArray();
			defaultName = evolutionData.ResultHenchID;
			break;
		}

		HenchUserData targetUserData = null;
		bool inUsed = false;
		// Trace: copies [team, free] show the free copy as Fill; [free, team] skips the team copy;
		// [team, team] keeps inUsed and shows the last copy as InUse.
		if(userDatas.Length > 0)
		{
			for(int i=0; i<userDatas.Length; i++)
			{
				if(HenchTeamDataTable.Singleton.IsMemberOfTeam(userDatas[i]))
				{
					if(targetUserData != null && !inUsed) continue;

					inUsed = true;

					// True only when this is the last copy and none was picked before it, so team
					// names are recorded only for a slot with exactly one owned copy.
					if(userDatas.Length-1 <= i && targetUserData == null)
					{
						SetUsedHenchTeamNumber(userDatas[i]);
					}

					targetUserData = userDatas[i];
					// probability corrospond first material of the formula.
					if(userDatas[i].Level == userDatas[i].MaxLevel && slot == Slots.SLOTBASE)
					{
						// Only the base slot counts toward isEnoughLevel; a team copy at max level
						// sets it without stopping the scan.
						isEnoughLevel = true;
					}
				}
				
				else
				{
					// A free copy clears inUsed and later team copies are skipped, so the slot
					// shows InUse only when no copy is free.
					inUsed = false;
					targetUserData = userDatas[i];
					
					// probability corrospond first material of the formula.
					if(userDatas[i].Level == userDatas[i].MaxLevel && slot == Slots.SLOTBASE)
					{
						isEnoughLevel = true;
						break;
					}
				}
			}

			if(inUsed == true)
			{
				// Any slot can set this, and nothing in SetHenchSlot clears it, so one in-use slot
				// marks the whole row.
				isAlreadyHenchUse = true;
				recipeSlot.setInfo(slot, UIEvolveRecipeSlot.EvolveSlotType.InUse, targetUserData);	
			}
			else if(!isEnoughLevel && slot == Slots.SLOTBASE)
			{
				recipeSlot.setInfo(slot, UIEvolveRecipeSlot.EvolveSlotType.DontMaxLevel, targetUserData);
			}
			else if(isEnoughLevel && slot == Slots.SLOTBASE)
			{
				recipeSlot.setInfo(slot, UIEvolveRecipeSlot.EvolveSlotType.Fill, targetUserData);
			}
			else
			{
				recipeSlot.setInfo(slot, UIEvolveRecipeSlot.EvolveSlotType.Fill, targetUserData);	
			}
		}
		else
		{
			//재료가 없는 경우.
			if(slot != Slots.SLOTRESULT)
			{
				// Not owning the result creature is expected, so only base and material slots mark
				// the recipe as lacking material.
				isEnoughMeterial = false;
			}

			recipeSlot.setInfo(slot, UIEvolveRecipeSlot.EvolveSlotType.DontHave, defaultName);
		}
	}

	private void SetUsedHenchTeamNumber(HenchUserData data)
	{
		// Appends each team name that TeamName does not already contain, joined by commas;
		// TeamName "1" with teams ["1","2"] becomes "1,2".
		string[] teams = HenchTeamDataTable.Singleton.GetMemberedTeams(data);
		for(int i=0; i<teams.Length; i++)
		{
			if(TeamName.Contains(teams[i])) continue;

			if(string.IsNullOrEmpty(TeamName))
			{
				TeamName = teams[i];
			}
			else
			{
				TeamName = string.Format("{0},{1}", TeamName, teams[i]);
			}
		}
	}
}
