/// <summary>
/// NATURE is given 1.5 and ELEMENTAL 0.5. Skills are set to 0.5 and bombs to 1.3.
/// </summary>
public class boss_30711_7_3504 : NonChainedRuneUserAI
{
	/// <summary>
	/// Sets behaviorNumber 2 and places 2 tiles of 1 hp per behaviour up to maxRuneCount 8, leaving
	/// BossdamageFactor at its inherited value.
	/// </summary>
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		runeHp = 1;
		
		makeRuneCount = 2;
		maxRuneCount = 8;
		
		bossIcon.BossExtraTurn(getExtraTurn());

		// The table is added during Init, after the extra turn has been shown.
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			// All three flags are on, and every listed type other than NATURE and ELEMENTAL stays
			// at 1.0.
			bossDamageRate.setBossRateType(true, true, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 1.0f);
			bossDamageRate.skillDamageFactor = 0.5f;
			bossDamageRate.bombDamageFactor = 1.3f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
