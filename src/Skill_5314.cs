/*
 * Utility_RemoveRuneOnBoard subclass whose RemoveRuneType returns NATURE as an int.
 */
using UnityEngine;

public class Skill_5314 : Utility_RemoveRuneOnBoard {

	public override int RemoveRuneType() 
	{
		return (int)SkillData.RuneType.NATURE;
	}

}
