/*
 * Boss AI that places block obstacle tiles on turns that pass CanBehaviorCheck. After a placement
 * starts, it waits for obstacleRuneSystem to report getComplete and then calls HenchMove.
 */
using UnityEngine;

[RequireComponent(typeof(obstacleRuneSystem))]
public class BlockRuneUserAI : PVEAI
{
	public obstacleRuneSystem obstacleRunesystem;
	public BossIcon bossIcon;

	/// <summary>
	/// False while a placement is pending; Update polls getComplete, calls HenchMove once and sets
	/// it back to true.
	/// </summary>
	private bool IsBehaviored = true;

	public int makeRuneCount = 5;
	public int maxRuneCount = 1;
	public int runeHp = 1;

	public override void Init()
	{
		base.Init();

		obstacleRunesystem = GetComponent<obstacleRuneSystem>();
		// Init resets runeHp and makeRuneCount, so subclasses must set their own values after
		// calling base.Init.
		runeHp = 1;
		makeRuneCount = 5;
		if ( TurnManager.Singleton != null )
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
			HenchMove();
		}
	}
	
	public override void Play()
	{
		IncreaseTurnCount();
		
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
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_BLOCK, runeHp);
	}
	
	public override void NonBehavior()
	{
		EndTurn();
	}
}
