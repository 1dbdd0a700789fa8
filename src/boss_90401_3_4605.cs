/// <summary>
/// Configures a boss AI: after base initialization it sets its rune counts, attaches a damage-rate
/// component with a skill damage factor of 2, then passes extra turns to the boss icon.
/// </summary>
public class boss_90401_3_4605 : NonChainedRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2; //行動思考試行回数、このターンで@@ターンごとに行動を行う。
		runeHp = 1;				//ルーンのHP
		makeRuneCount = 2;		//いくつルーンを希釈するか
		maxRuneCount = 4;		//ルーンの最大数
		BossdamageFactor = 1;    //ボスのダメージ倍率

		BossDamageRate burnEffect = gameObject.AddComponent<BossDamageRate>();
		if (burnEffect != null)
		{
			burnEffect.setBossRateType(false,true,false);
			burnEffect.skillDamageFactor = 2;
			burnEffect.setBossRateInfoImage();
		}

		bossIcon.BossExtraTurn(getExtraTurn());

	}
}
