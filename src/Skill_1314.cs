/*
 * Removes rune type 1 from the board and deals sa per removed rune.
 */
using UnityEngine;

public class Skill_1314 : Utility_RemoveRuneOnBoard {
	public Skill_1314() {
	}
	public override int RemoveRuneType( ) {
		return 1;
	}
}
