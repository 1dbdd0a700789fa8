/*
 * On apply, asks the puzzle board for ChangeRuneType(3, 1, 1); subclasses replace ChangeRune.
 */
using UnityEngine;

public class Utility_ChangeRuneOnBoard : BaseSkill {

	public Utility_ChangeRuneOnBoard() {
	}

	protected override void ApplySkill() { 
		base.ApplySkill();
		ChangeRune();
        DoNotConsumeTurn();
    }

	
	public virtual void ChangeRune( ) {
		
		// 현재 테마 타입(속성)으로 변경
		TurnManager.Singleton.PuzzleManager.ChangeRuneType(3/*Nature*/, 1, 1/*count*/);
		
	}
}
