/*
 * Turns a special bomb into a heal bomb. After its explosion effect, it heals the hench whose turn
 * it is by the summed damage values of the runes the explosion removed. It also makes the puzzle
 * manager's rune-effect step delete runes for the heal.
 */
using UnityEngine;

public class HealBomb : SpecialBomb
{
	public override void Start()
	{
		base.Start();
		
		bomb.BombType = BOMB.HEAL;
		rune.BombType = BOMB.HEAL;
		
		// Plain assignment replaces any handler already on the delegate, so Heal is the only
		// after-effect; OnDestroy removes it again.
		bomb.EventDelegateAfterEffect = this.Heal;

		bomb.setBombData(bomb.BombType, bomb.levelOfBomb);
		bomb.SetIcon();
	}
	 
	public override void OnDestroy()
	{
		bomb.EventDelegateAfterEffect -= this.Heal;
		bomb.puzzleManager.OrderRuneEffectDelegate -= delete;
	}	
	
	void Heal()
	{
		bomb.puzzleManager.OrderRuneEffectDelegate = delete;
		
		int healingPoint = 0;
		
		// With no TurnManager, or while the last bomb is playing, healingPoint stays 0. The method
		// then returns before TurnManager is used below.
		if(TurnManager.Singleton != null)
		{
			if(TurnManager.Singleton.PuzzleManager.IsPlayLastBomb == false)
			{
				Hench nowHench = (TurnManager.Singleton.Turn == CurTurn.Player) ? TurnManager.Singleton.Hench_player : TurnManager.Singleton.Hench_enemy;
				
				for(int i = 0; i<bomb.bombSystem.bombsExplosionList.Count; i++)
				{
					// Only rune types after INVALID up to ELEMENTAL add to the heal; other explosions
					// add nothing.
					if(bomb.bombSystem.bombsExplosionList[i].RuneComp.mRuneType > SkillData.RuneType.INVALID && bomb.bombSystem.bombsExplosionList[i].RuneComp.mRuneType <= SkillData.RuneType.ELEMENTAL)
					{
						healingPoint += (int)TurnManager.Singleton.calculateDamage(nowHench, 1, (int)bomb.bombSystem.bombsExplosionList[i].RuneComp.mRuneType);
					}	
				}
			}
		}
		
		if(healingPoint <= 0)
		{ 
			return ;
		}
		
		healingPoint = healingPoint * (1 * 1);
		
		if(TurnManager.Singleton.Turn == CurTurn.Player)
		{
			// Healing is applied as negative damage to the current side's hench.
			TurnManager.Singleton.Hench_player.SetDamage(-healingPoint, true, false, false);
		}
		else
		{
			TurnManager.Singleton.Hench_enemy.SetDamage(-healingPoint, true, false, false);
		}
	}
	
	void delete()
	{
		bomb.puzzleManager.DeleteRuneForHeal();
	}
}
