/*
 * ChangeRune calls PuzzleManager.ChangeRuneType with DEVIL, NATURE and 1, in that order.
 */
using UnityEngine;

public class Skill_5318 : Utility_ChangeRuneOnBoard {
	
	public override void ChangeRune() 
	{
        TurnManager.Singleton.PuzzleManager.ChangeRuneType((int)SkillData.RuneType.DEVIL, (int)SkillData.RuneType.NATURE, 1);
	}

}
