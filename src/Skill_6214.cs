/*
 * Utility_RemoveRuneOnBoard subclass whose RemoveRuneType returns DEVIL as an int.
 */
using UnityEngine;

public class Skill_6214 : Utility_RemoveRuneOnBoard {	

    public override int RemoveRuneType() 
	{
		return (int)SkillData.RuneType.DEVIL;
	}

}
