/*
 * ChangeRune calls PuzzleManager.ChangeRuneType with DRAGON, DEVIL and 1, in that order.
 */
using UnityEngine;

public class Skill_6318 : Utility_ChangeRuneOnBoard {
	
    public override void ChangeRune()
    {
        TurnManager.Singleton.PuzzleManager.ChangeRuneType((int)SkillData.RuneType.DRAGON, (int)SkillData.RuneType.DEVIL, 1);
	}

}
