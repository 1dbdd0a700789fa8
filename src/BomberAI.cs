/*
 * Boss AI that places timer-bomb tiles and counts them down each turn. Play first runs
 * TimerBombUpdate, which lowers every recorded bomb's hp by one, deletes bombs that reach zero and
 * damages the player. It then either starts a new placement through obstacleRuneSystem or ends the
 * turn. Once a placement completes, Update attacks with HenchMove when IsAttack is set and
 * otherwise just ends the turn.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(obstacleRuneSystem))]
public class BomberAI : PVPAI
{
	public obstacleRuneSystem obstacleRunesystem;
	public PuzzleManager puzzleManager;
	public BossIcon bossIcon;
	
	private bool IsBehaviored = true;
	/// <summary>
	/// When false, a completed placement ends the turn without an attack.
	/// </summary>
	public bool IsAttack;
	public int makeRuneCount = 5;
	public int maxRuneCount = 1;
	public int runeHp = 3;
	/// <summary>
	/// Damage for each exploded bomb is the enemy's att times this factor.
	/// </summary>
	public int TimerRunedamageFactor = 10;
	
	public override void Init()
	{
		base.Init();
		
		obstacleRunesystem = GetComponent<obstacleRuneSystem>();
		puzzleManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
		
		if (TurnManager.Singleton != null)
		{
			bossIcon = TurnManager.Singleton.bossIcon;
		}
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		if (IsBehaviored == false && obstacleRunesystem.getComplete == true)
		{
			IsBehaviored = true;
			
			if (IsAttack == true)
			{
				HenchMove();
			}
			else
			{
				EndTurn();
			}
		}
	}
	
	public override void Play()
	{
		IncreaseTurnCount();
		
		TimerBombUpdate();
		
		if(CanBehaviorCheck())
		{
			IsBehaviored = false;
			Behavior();
		}
		else
		{
			NonBehavior();
		}

		if (bossIcon != null)
		{
			bossIcon.UpdateExtraTurn(getExtraTurn());
		}
	}
	
	public override void Behavior()
	{
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_TIMERBOMB, runeHp);
	}
	
	public override void NonBehavior()
	{
		EndTurn();
	}
	
	public void TimerBombUpdate()
	{
		int countBomb = 0;
		
		List<PuzzleManager.RuneInfo> runeInfoList = obstacleRunesystem.getRuneInfoList(SkillData.RuneType.RUNETYPE_TIMERBOMB);
		if (runeInfoList != null)
		{
			
			if (runeInfoList.Count > 0)
			{
				for (int i = 0 ; i < runeInfoList.Count; ++i)
				{
					PuzzleManager.RuneInfo ri = runeInfoList[i];					
					if (ri == null)
					{
						continue;
					}
					
					if (ri.Rune == null || ri.Rune.gameObject == null)
					{
						continue;
					}
					
					TimerbombRune timerbombRune  = ri.Rune.GetComponent<TimerbombRune>();
					
					if (timerbombRune == null)
					{
						continue;
					}
					
					// Hp never goes below zero, so a bomb already at 0 is still deleted by the
					// check below.
					if (timerbombRune.runeHp > 0)
					{
						timerbombRune.runeHp --;
					}
					
					if (timerbombRune.runeHp <= 0)
					{
						puzzleManager.DeleteRune(ri.RuneComp.PosX, ri.RuneComp.PosY, true);
						
						countBomb++;
					}
				}
			
				int Rand = 1;
	
				Rand = TurnManager.Singleton.Hench_enemy.att;
				
				// Example: att 20, factor 10 and two bombs exploding give 20 × 10 × 2 = 400
				// damage. With no explosions the damage is 0.
				TurnManager.Singleton.Hench_player.setHp(Rand * TimerRunedamageFactor * countBomb, 1.0f);			
				TurnManager.Singleton.DisPlayHP_First(CurTurn.Player, Rand * TimerRunedamageFactor * countBomb * 1, 0, false, false);
				TurnManager.Singleton.DisplayHP(CurTurn.Player, Rand * TimerRunedamageFactor * countBomb * 1);
			}
			
			// Clears the recorded timer-bomb entries whenever the list exists, even if it was
			// empty.
			obstacleRunesystem.RemoveRuneInfo(SkillData.RuneType.RUNETYPE_TIMERBOMB);
		}
	}
}
