/*
 * When its bombs are found, counts the exploding runes by rune type and subtracts those counts
 * from the block totals the opposing side needs for its skills' runes.
 */
using UnityEngine;

public class RuneDrainBomb : SpecialBomb {

	private PuzzleManager puzzleManager;
	private BombSystem bombSystem;
	
	public override void Start()
	{
		base.Start();
		bomb.BombType = BOMB.RUNEDRAIN;
		rune.BombType = BOMB.RUNEDRAIN;
		
		puzzleManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
		bombSystem = GameObject.Find("PuzzleManager").GetComponent<BombSystem>();
		bomb.EventDelegateAfterBombsSearch += RuneDrain;
		bomb.setBombData(bomb.BombType, bomb.levelOfBomb);
		bomb.SetIcon();
	}

	public override void OnDestroy()
	{
		bomb.EventDelegateAfterBombsSearch -= RuneDrain;
	}

	void RuneDrain()
	{
		if(null == bombSystem.bombsExplosionList) return;
		int[] RuneNum = new int[10];
		for(int i = 0; i < RuneNum.Length; i++)
			RuneNum[i] = 0; 
		for(int j = 0; j < bombSystem.bombsExplosionList.Count; j++)
			RuneNum[(int)bombSystem.bombsExplosionList[j].RuneComp.mRuneType - 1]++;

		HenchTeamData team = null;
		
		if(bomb.BombPermission == Rune.PERMISSION.PLAYER)
			team = TurnManager.Singleton.EnemyHenchTeam;
		else
			team = TurnManager.Singleton.PlayerHenchTeam;
		
		if(null == team)
			return;
		
		// Checks at most four skills and stops at the first empty slot. Zeroing the slot means two
		// skills on one rune type drain only once; for example, 3 exploding runes give -3 and then
		// 0.
		for(int i = 0; i < 4; i++)
		{	
			if(null == team.GetSkill(i)) break;
			SkillData skillData_ob = team.GetSkill(i);
			
			if(bomb.BombPermission == Rune.PERMISSION.PLAYER)
			{
				puzzleManager.SetEnemyBlockCount((int)skillData_ob.Rune, -RuneNum[(int)skillData_ob.Rune - 1]);
			}
			else
			{
				puzzleManager.SetBlockCount((int)skillData_ob.Rune, -RuneNum[(int)skillData_ob.Rune - 1]);
			}
			RuneNum[(int)skillData_ob.Rune - 1] = 0;
		}
	}

}
