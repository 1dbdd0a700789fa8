/*
 * At each turn end while turns remain, adds (int)Factor blocks of the type IncreaseRuneType
 * returns to whichever side's turn it is, then refreshes that side's skill runes.
 */
using UnityEngine;

public class Buff_IncreaseRune : BaseBuffSkill
{
	public Buff_IncreaseRune()
	{
		
	}
	
	public override bool ProcessForEndTurn()
	{
		if (DurationInTurn <= 0)
			return true;
		
		if(TurnManager.Singleton.Turn == CurTurn.Player)
		{
			TurnManager.Singleton.PuzzleManager.SetBlockCount(IncreaseRuneType(), (int)Factor);
			TurnManager.Singleton.PuzzleManager.setSkillUpdateRune(CurTurn.Player);
		}
		else 
		{
			TurnManager.Singleton.PuzzleManager.SetEnemyBlockCount(IncreaseRuneType(), (int)Factor);
			TurnManager.Singleton.PuzzleManager.setSkillUpdateRune(CurTurn.Enemy);
		}
		
		return base.ProcessForEndTurn();
	}
	
	public virtual int IncreaseRuneType()
	{
		return 1;
	}
}
