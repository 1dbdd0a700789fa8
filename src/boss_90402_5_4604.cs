/// <summary>
/// Configures a boss AI: after base initialization it sets its rune counts, attaches a damage-rate
/// component with per-rune rates plus skill and bomb factors, then passes extra turns to the boss
/// icon.
/// </summary>
public class boss_90402_5_4604 : NonBlockRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2; //行動思考試行回数、このターンで@@ターンごとに行動を行う。
		makeRuneCount = 3;		//いくつルーンを希釈するか
		maxRuneCount = 6;		//ルーンの最大数

		// If AddComponent yields no component, the null check skips all rate setup, but the
		// extra-turn call below still runs.
		BossDamageRate burnEffect = gameObject.AddComponent<BossDamageRate>();
                if (burnEffect != null)
                {
			burnEffect.setBossRateType(true,true,true);
                    // 0.75 cuts damage by a quarter, so 8 becomes 6; only AQUA at 1 is unchanged.
                    burnEffect.AddruneRateType(SkillData.RuneType.DRAGON,0.75f);          
                    burnEffect.AddruneRateType(SkillData.RuneType.NATURE,0.75f);
                    burnEffect.AddruneRateType(SkillData.RuneType.AQUA,1);
                    burnEffect.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.75f);
                    burnEffect.AddruneRateType(SkillData.RuneType.MACHINE,0.75f);
                    burnEffect.AddruneRateType(SkillData.RuneType.DEVIL,0.75f);          

                    burnEffect.skillDamageFactor = 1.5f;
                    burnEffect.bombDamageFactor = 0.75f;
                    burnEffect.setBossRateInfoImage();
                }

		bossIcon.BossExtraTurn(getExtraTurn());

	}
}
