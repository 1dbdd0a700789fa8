/*
 * While turns remain, this buff scales every skill cost of its owner by Factor through
 * ApplyBuffForSkillCost, which UseSkill runs over the owner's SkillList. When applied and when
 * ended, it redraws each rune slot on the owner's side with the current charge, so the shown costs
 * follow the change.
 */
using UnityEngine;

public class Buff_DecreaseCost : BaseBuffSkill
{
	/// <summary>
	/// Lets the end-of-skill redraw run only after an apply.
	/// </summary>
	private bool IsOn;
	
	public Buff_DecreaseCost()
	{
	}
	
	protected override void ProcessForApplySkill()
	{
		int curRuneCount = 0;
		for (int i = 0; i < OwnerHench.SkillList.Count; i++)
		{
			if (OwnerHench.GetPilot() == CurTurn.Player)
			{
				curRuneCount = TurnManager.Singleton.PuzzleManager.SkillChargingCount[i].SkillChargingCurCount;
				TurnManager.Singleton.SkillManager_player.UpdateRune(i, OwnerHench.SkillList[i].RuneType, curRuneCount, 0);
			}
			else if (OwnerHench.GetPilot() == CurTurn.Enemy)
			{
				curRuneCount = TurnManager.Singleton.PuzzleManager.SkillChargingCount_Enemy[i].SkillChargingCurCount;
				TurnManager.Singleton.SkillManager_enemy.UpdateRune(i, OwnerHench.SkillList[i].RuneType, curRuneCount, 0);
			}
		}
		
		IsOn = true;
	}

	protected override void ProcessForEndSkill()
	{
		if (!IsOn)
			return;

		int curRuneCount = 0;
		for (int i = 0; i < OwnerHench.SkillList.Count; i++)
		{
			if (OwnerHench.GetPilot() == CurTurn.Player)
			{
				curRuneCount = TurnManager.Singleton.PuzzleManager.SkillChargingCount[i].SkillChargingCurCount;
				TurnManager.Singleton.SkillManager_player.UpdateRune(i, OwnerHench.SkillList[i].RuneType, curRuneCount, 0);
			}
			else if (OwnerHench.GetPilot() == CurTurn.Enemy)
			{
				curRuneCount = TurnManager.Singleton.PuzzleManager.SkillChargingCount_Enemy[i].SkillChargingCurCount;
				TurnManager.Singleton.SkillManager_enemy.UpdateRune(i, OwnerHench.SkillList[i].RuneType, curRuneCount, 0);
			}
		}
		
		IsOn = false;
	}
	
	public override int ApplyBuffForSkillCost(int cost)
	{
		if (DurationInTurn <= 0)
			return cost;
		
		// Truncates toward zero; e.g. cost 7 with Factor 0.5 gives 3.5, stored as 3.
		cost = (int)(cost * Factor);
		
		return cost;
	}
}
