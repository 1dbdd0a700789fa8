/// <summary>
/// NonChainedRuneUserAI boss with behaviorNumber 2 that places 2 tiles of 1 hp per behaviour with
/// maxRuneCount 8. It shows its extra turn and then adds a damage table that gives 0.5 to every
/// listed type and 2.0 to bombs, with no skill factor set.
/// </summary>
public class boss_20711_7_2301 : NonChainedRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		runeHp = 1;
		
		makeRuneCount = 2;
		maxRuneCount = 8;
		
		bossIcon.BossExtraTurn(getExtraTurn());

		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, false, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.5f);
			bossDamageRate.bombDamageFactor = 2.0f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
