/*
 * Skill that, on apply, passes a rune type and Factor to the puzzle manager's CheckGetRuneBuff;
 * subclasses choose the type through GetRuneType. Its effect is played from the owner's
 * "EffectPoint".
 */
using UnityEngine;

public class Utility_GetMultipleRune : BaseSkill {

	public Utility_GetMultipleRune() {
	}
	
	public override void RunSkillEffect() 
	{
		// The progress delegate is registered under Skill.ID before Run starts, so the effect's
		// callbacks reach this skill.
		TurnManager.Singleton.ManagerEffect.SetEffectProgressDelegate(OnEffectProgress, Skill.ID);
        // The anchor is the "EffectPoint" child of the owner's grandparent, so the owner must sit
        // two levels below it; the debuff flag is true only for a DEBUFF effect type.
        TurnManager.Singleton.ManagerEffect.Run(StartEffectName, TrailEffectName, EndEffectName, (int)OwnerHench.Rarity,
            1f / 2f, getOwnerHench().transform.parent.parent.FindChild("EffectPoint").transform, EffectStartPos, false,
            mySkillData.Effect == SkillData.EffectType.DEBUFF ? true : false,
            7f, 1f / 5f, false, Skill.ID);
	}
	
	protected override void ApplySkill() { 
		base.ApplySkill();
		// Factor is truncated to an int count here.
		TurnManager.Singleton.PuzzleManager.CheckGetRuneBuff( GetRuneType(), (int)Factor );
        DoNotConsumeTurn();
    }
	
	/// <summary>
	/// Default AQUA, which subclasses override.
	/// </summary>
	public virtual SkillData.RuneType GetRuneType() {
		return SkillData.RuneType.AQUA;
	}
}
