public class boss_90303_7_3606 : BomberAI
{
	public override void Init()
	{
		// Fields below are assigned after base.Init, so they replace whatever it set.
		base.Init();
		behaviorNumber = 2; //行動思考試行回数、このターンで@@ターンごとに行動を行う。
		makeRuneCount = 4;		//いくつルーンを希釈するか
		maxRuneCount = 8;		//ルーンの最大数
		runeHp = 3;				//ルーンのHP
		TimerRunedamageFactor = 1;//タイマーダメージの倍率
		BossdamageFactor = 1;    //ボスのダメージ倍率
		IsAttack = true;


		// Rune rates are damage multipliers: 0.5 halves damage from that rune, so a hit of 10
		// lands as 5, while NATURE at 1 stays unchanged.
		BossDamageRate burnEffect = gameObject.AddComponent<BossDamageRate>();
                if (burnEffect != null)
                {
			burnEffect.setBossRateType(true,false,true);
                    burnEffect.AddruneRateType(SkillData.RuneType.DRAGON,0.5f);          
                    burnEffect.AddruneRateType(SkillData.RuneType.NATURE,1);
                    burnEffect.AddruneRateType(SkillData.RuneType.AQUA,0.5f);
                    burnEffect.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.5f);
                    burnEffect.AddruneRateType(SkillData.RuneType.MACHINE,0.5f);

                    burnEffect.AddruneRateType(SkillData.RuneType.DEVIL,0.5f);          

                    burnEffect.bombDamageFactor = 0.5f;
                    burnEffect.setBossRateInfoImage();
                }

        bossIcon.BossExtraTurn(getExtraTurn());

	}
}
