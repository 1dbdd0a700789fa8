/*
 * Fills one recipe row from a mixing record: three slots for the target, mixed-in and result
 * creatures, a title and the button state. SetMixData resets both flags, then lets SetHenchSlot
 * look up owned copies of each creature and mark the slot as filled, in use or missing. The flags
 * and TeamName left behind are what the recipe list checks when the row is clicked.
 */
using UnityEngine;

public class UIMixRecipeData : MonoBehaviour
{
	public enum Slots
	{
		SLOTA = 0,
		SLOTB,
		SLOTC	
	}
	public UIButton mixRecipeButton;
	public UILabel labelHenchID;
	public UISprite bgImage;
	public BoxCollider objBoxcollider;
	public string ID;
	public UIMixRecipeSlot[] recipeSlot;
	
	public bool isEnoughMeterial = true;
	public bool isAlreadyHenchUse = false;

	public HenchMixingData mixingData;
	public string TeamName;

	public void SetMixData(HenchMixingData _data)
	{
		isEnoughMeterial = true;
		isAlreadyHenchUse = false;
		mixingData = _data;


		if(_data.IsDiscovered)
		{
			// A slot whose ID is empty shows a blank frame instead of a creature.
			if(!_data.TargetHenchID.Equals (string.Empty))
			{
				SetHenchSlot(Slots.SLOTA, recipeSlot[0]);
			}
			else
			{
				this.recipeSlot[0].setInfo(Slots.SLOTA, UIMixRecipeSlot.MixSlotType.NonFill);
			}

			if(!_data.MixedHenchID.Equals (string.Empty))
			{
				SetHenchSlot(Slots.SLOTB, recipeSlot[1]);
			}
			else
			{
				this.recipeSlot[1].setInfo(Slots.SLOTB, UIMixRecipeSlot.MixSlotType.NonFill);
			}

			if(!_data.ResultHenchID.Equals (string.Empty))
			{
				SetHenchSlot(Slots.SLOTC, recipeSlot[2]);
			}
			else
			{
				this.recipeSlot[2].setInfo(Slots.SLOTC, UIMixRecipeSlot.MixSlotType.NonFill);
			}

			mixRecipeButton.enabled = true;
		}
		else
		{
			// Undiscovered recipes hide every slot behind a question mark and cannot be pressed.
			for(int i =0; i< recipeSlot.Length; i++)
			{
				recipeSlot[i].setInfo((Slots)i, UIMixRecipeSlot.MixSlotType.Mystery);
			}
			bgImage.spriteName = "bg_fusionDim_normal_gray";
			mixRecipeButton.enabled = false;
		}

		labelHenchID.text = "Formula " + _data.ID;
	}

	public void SetHenchSlot(Slots slot, UIMixRecipeSlot recipeSlot)
	{				
		HenchUserData[] OwnHenchsArray = null;
		string henchID = null;
		switch(slot)
		{
		case Slots.SLOTA:
			OwnHenchsArray = HenchUserDataTable.Singleton.GetHenchUserDataWithID (mixingData.TargetHenchID, false).ToArray();
			henchID = mixingData.TargetHenchID;
			break;
		case Slots.SLOTB:
			OwnHenchsArray = HenchUserDataTable.Singleton.GetHenchUserDataWithID (mixingData.MixedHenchID, false).ToArray();
			henchID = mixingData.MixedHenchID;
			break;
		case Slots.SLOTC:
			OwnHenchsArray = HenchUserDataTable.Singleton.GetHenchUserDataWithID (mixingData.ResultHenchID, false).ToArray();
			henchID = mixingData.ResultHenchID;
			break;
		}
		
		HenchUserData usableHench = null;
		bool isAllHenchUse = false;
		
		// The loop keeps the last free creature and skips those on a team once one is free, so
		// all-in-use means every owned creature is on a team.
		if(OwnHenchsArray.Length > 0)
		{
			for(int i=0; i < OwnHenchsArray.Length; i++)
			{
				if(HenchTeamDataTable.Singleton.IsMemberOfTeam (OwnHenchsArray[i]))
				{
					// Trace: with A on a team and B free, B is shown filled; with A free and B on
					// a team, A is kept; with both on teams, B is shown in use.
					if(usableHench != null && !isAllHenchUse)	continue;

					isAllHenchUse = true;
					// Team names are recorded only when the last creature is reached with none
					// picked before it, as with a single owned creature that is on a team.
					if(OwnHenchsArray.Length-1 <= i && usableHench == null)
					{
						//last one use for other team
						SetUsedHenchTeamNumber(OwnHenchsArray[i]);
					}
					usableHench = OwnHenchsArray[i];
				}
				else
				{
					isAllHenchUse = false;
					usableHench = OwnHenchsArray[i];
				}
			}

			if(isAllHenchUse)
			{
				isAlreadyHenchUse = true;
				//can be mixed in the other team.
				recipeSlot.setInfo(slot, UIMixRecipeSlot.MixSlotType.InUse, usableHench);
			}
			else
			{
				recipeSlot.setInfo(slot, UIMixRecipeSlot.MixSlotType.Fill, usableHench);
			}
		}
		else
		{			
			// A missing result creature is expected, so only a missing target or mixed-in creature
			// marks the row as lacking material.
			if(slot != Slots.SLOTC)			isEnoughMeterial = false;
			recipeSlot.setInfo(slot, UIMixRecipeSlot.MixSlotType.DontHave, henchID);
		}
	}

	private void SetUsedHenchTeamNumber(HenchUserData data)
	{
		string[] tempArray = HenchTeamDataTable.Singleton.GetMemberedTeams(data);
		for(int i=0; i < tempArray.Length; i++)
		{
			// Names already in TeamName are skipped and new ones are joined with commas, so
			// starting from no name, teams T1 then T2 give T1,T2.
			if(TeamName.Contains(tempArray[i]))	continue;

			if(string.IsNullOrEmpty(TeamName))	TeamName = tempArray[i];
			else	TeamName = string.Format("{0},{1}", TeamName, tempArray[i]);
		}
	}
}
