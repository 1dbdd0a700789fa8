/*
 * Changes board runes between the owner's own type and a random other type.
 */
using UnityEngine;

public class Utility_SwapOtherType : BaseSkill {

	public Utility_SwapOtherType() {
	}

	protected override void ApplySkill() 
	{ 
		base.ApplySkill();
		
		// Range(1, 7) yields 1 to 6; the draw repeats until it differs from the owner's HenchType,
		// and then ChangeRuneType uses both types.
		int randomRune = UnityEngine.Random.Range(1, 7);
		while( randomRune == (int)OwnerHench.HenchType )
		{
			randomRune = UnityEngine.Random.Range(1, 7);
		}
		TurnManager.Singleton.PuzzleManager.ChangeRuneType(randomRune, (int)OwnerHench.HenchType, 1/*count*/);
		
        DoNotConsumeTurn();
    }
}
