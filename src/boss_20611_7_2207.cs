/*
 * Bomber boss that places 3 bombs per behaviour with maxRuneCount 6, deals att × 1 for each
 * exploded bomb and has BossdamageFactor 1. Unlike BomberAI, a non-behaviour turn attacks with
 * HenchMove instead of ending the turn.
 */
using UnityEngine;

/// <summary>
/// Bombs start at 5 hp. MACHINE is given 1.5, the other listed types 1.25 or 1.0, and bombs 0.5.
/// </summary>
public class boss_20611_7_2207 : BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 3;
        IsAttack = true;
		
		makeRuneCount = 3;
		maxRuneCount = 6;
		
		runeHp = 5;
		// For example, two bombs exploding at att 40 deal 2 × 40 × 1 = 80.
		TimerRunedamageFactor = 1;
		
		BossdamageFactor = 1;

		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, false, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 1.25f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 1.25f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 1.25f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 1.25f);
			bossDamageRate.bombDamageFactor = 0.5f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
	
	/// <summary>
	/// Attacks at once without placing anything, so the placement wait in Update is never involved.
	/// </summary>
	public override void NonBehavior()
	{
		HenchMove();
	}
}
