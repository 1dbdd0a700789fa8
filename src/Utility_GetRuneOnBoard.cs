/*
 * Skill that, on apply, deletes every board rune of one type and credits the number removed to the
 * owner's side.
 */
using UnityEngine;

public class Utility_GetRuneOnBoard : BaseSkill {

	public Utility_GetRuneOnBoard() {
	}
	
	protected override void ApplySkill() 
	{ 
		base.ApplySkill();
		GetRune();
        DoNotConsumeTurn();
    }
	
	public virtual void GetRune( ) {
		
		// 현재 테마 타입(속성)의 룬 수를 구움
		int runeType = GetRuneType();
		// DeleteRune returns how many runes it removed, and that count is what gets credited.
		int count = TurnManager.Singleton.PuzzleManager.DeleteRune( runeType );
		// The count goes to the player's or the enemy's block count by pilot, and
		// setSkillUpdateRune then refreshes that side's meters.
		if ( OwnerHench.GetPilot() == CurTurn.Player ) {
			TurnManager.Singleton.PuzzleManager.SetBlockCount( runeType, count);
            TurnManager.Singleton.PuzzleManager.setSkillUpdateRune(CurTurn.Player);
		} else {
            TurnManager.Singleton.PuzzleManager.SetEnemyBlockCount(runeType, count);
            TurnManager.Singleton.PuzzleManager.setSkillUpdateRune(CurTurn.Enemy);
		}
	}
	
	/// <summary>
	/// Default 3, which subclasses override.
	/// </summary>
	public virtual int GetRuneType() {
		return 3/*Nature*/;
	}
}
