using UnityEngine;

public class Skill_1318 : Utility_ChangeRuneOnBoard {
	public Skill_1318() {
	}
	/// <summary>
	/// Repeats the base change with the same arguments.
	/// </summary>
	public override void ChangeRune( ) {
		
		// 현재 테마 타입(속성)으로 변경
		TurnManager.Singleton.PuzzleManager.ChangeRuneType(3/*Nature*/, 1, 1/*count*/);
		
	}
}
