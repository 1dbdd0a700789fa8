/*
 * A skill that plays a buff or debuff effect from the owner's EffectPoint, applies without using
 * up the turn, and counts its duration down at each turn start, calling the end hook and clearing
 * the lasting effect on the owner's side when it runs out.
 */
using UnityEngine;

public class BaseBuffSkill : BaseSkill
{    
	public override void RunSkillEffect()
	{
		// Buff Icon Effect. 
		TurnManager.Singleton.ManagerEffect.SetEffectProgressDelegate(
			new EffectManager.EffectProgressDelegate(OnEffectProgress), Skill.ID);
		TurnManager.Singleton.ManagerEffect.Run(StartEffectName, TrailEffectName, EndEffectName,
			(int)OwnerHench.Rarity, 0.5f, 
			getOwnerHench().transform.parent.parent.FindChild("EffectPoint").transform, EffectStartPos, false, 
			(mySkillData.Effect == SkillData.EffectType.DEBUFF ? true : false),
			7f, 0.2f,false,Skill.ID);

	}

	protected override void ApplySkill()
	{
		base.ApplySkill(); 
		ProcessForApplySkill();
		DoNotConsumeTurn();
	}

	protected virtual void ProcessForApplySkill(){ }

	public override void ProcessForStartTurn()
	{
		// Example: a duration of 1 drops to 0 here, sets the removal flag and ends the buff below;
		// a duration already at 0 still runs ProcessForEndSkill at each turn start but removes no
		// effect.
		if(myDurationInTurn > 0)
		{
			myDurationInTurn--;
			if(myDurationInTurn <= 0)
				myNeedToRemoveBuffEffect = true;
		}

		if(myDurationInTurn <= 0)
		{
			ProcessForEndSkill(); // 상속해서 다수 구현 될 수 있기에;;
			if(myNeedToRemoveBuffEffect)
			{
				TurnManager.Singleton.ManagerEffect.RemoveNonDestructuableEffect(
					OwnerHench.GetPilot() == CurTurn.Player ? 
					TurnManager.Singleton.EffectPointToPlayer.transform : TurnManager.Singleton.EffectPointToEnemy.transform);
				myNeedToRemoveBuffEffect = false;
			}
		}
	}

	protected virtual void ProcessForEndSkill() { }
}
