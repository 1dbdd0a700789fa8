using UnityEngine;


public class TestAI  : NonChainedRuneUserAI
{
	public override void Init ()
	{
		// Base setup runs first; these values then override it before the boss icon reads the
		// extra turn.
		base.Init ();
		
		// Number of behaviours this boss picks from.
		behaviorNumber = 3;			// 행동1 : 주문영창, 행동2 : 기본공격, 행동3 : 디버프, 행동4 : 체력회복
		runeHp = 1;			// 주문 영창자의 최대 hp
		makeRuneCount = 3;	// 룬을 생성하는 개수
		maxRuneCount = 6;	// 룬의 최대 갯수
		BossdamageFactor = 1;	// 보스공격력 계수계수
		bossIcon.BossExtraTurn(getExtraTurn());
	}
	
}
