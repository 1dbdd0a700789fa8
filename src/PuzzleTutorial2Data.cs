/*
 * Loads fixed data for tutorial stage 2 into a shared PuzzleTutorialUtility. The data covers an
 * opening 6x6 grid of rune types, further numbered rune batches, numbered sets of wild-rune cells,
 * the cell paths the player and the enemy trace, and an order of bomb types. Each method appends
 * to lists the utility already holds, and some also set a flag on it. None of the methods reads
 * anything back. All methods write to the utility passed to the constructor, and Init swaps in a
 * new one only when that reference is null.
 */
using UnityEngine;

public class PuzzleTutorial2Data
{
	// ----------------------------------------------
	// 튜토리얼 2에서 사용되는 함수들을 정리
	// ----------------------------------------------
	private PuzzleTutorialUtility tutorialUtility;
	
	// ----------------------------------------------
	// 초기화
	// ----------------------------------------------
	public PuzzleTutorial2Data(PuzzleTutorialUtility _Utility)
	{
		// The utility is kept by reference, so every entry added below is visible to whoever
		// passed it in. If null is passed and Init is not called, every other method fails on its
		// first access.
		tutorialUtility = _Utility;
	}
	
	public void Init()
	{
		// Only a null reference is replaced. A utility created here is reachable from this object
		// alone, so data written to it later never reaches the code that passed null.
		if( tutorialUtility == null)
			tutorialUtility = new PuzzleTutorialUtility();
	}
	
	// ----------------------------------------------
	// 보드 배치
	// ----------------------------------------------
	public void StartBoard()
	{
    // Index 0 of setRuneInfoList receives the opening board: 36 entries, six for each first number
    // 0 to 5, each with second numbers 0 to 5. Every index used in this file must already hold a
    // list in the utility, because these methods only append. Nothing clears earlier entries, so
    // calling this twice adds the same cells again.
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,0, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,1, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,2, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,3, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,4, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,5, SkillData.RuneType.DRAGON));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,0, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,1, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,2, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,3, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,4, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,5, SkillData.RuneType.AQUA));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,0, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,1, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,2, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,3, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,4, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,5, SkillData.RuneType.AQUA));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,0, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,1, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,2, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,3, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,4, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,5, SkillData.RuneType.ELEMENTAL));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,0, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,1, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,2, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,3, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,4, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,5, SkillData.RuneType.DRAGON));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,0, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,1, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,2, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,3, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,4, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,5, SkillData.RuneType.AQUA));
		
		// The flag is raised only after all 36 entries are in place.
		tutorialUtility.IsRuneSetting = true;
	}

	public void RefillSettingRunes()
	{
    // Indexes 1 to 6 are separate batches in the same format as the opening board, but their
    // second number starts at 6, past the 0 to 5 range the opening board uses. Batch 1 has exactly
    // one entry for each first number 0 to 5.
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,6,SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,6,SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,6,SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,6,SkillData.RuneType.MACHINE));

    // Batch 2 holds five entries and stacks two on first number 0, at 6 and 7. First numbers 4 and
    // 5 get no entry in this batch.
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,6, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,7, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,6, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,6, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,6, SkillData.RuneType.DEVIL));

    // Batch 3 places only two entries, both DEVIL, at second numbers 6 and 7 on first number 5.
    tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,6,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,7,SkillData.RuneType.DEVIL));

    tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,6,SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,6,SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,6,SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,6,SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,6,SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,6,SkillData.RuneType.ELEMENTAL));

    // Batch 5 stacks two entries on first number 1 (second numbers 6 and 7) and leaves first
    // number 5 without an entry.
    tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,6,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,6,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,7,SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,6,SkillData.RuneType.AQUA));

    // Batch 6 is a single line of five entries on first number 5, with second numbers 6 through
    // 10.
    tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,6,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,7,SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,8,SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,9,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,10,SkillData.RuneType.NATURE));
		
		// This is the same flag StartBoard sets, so either method on its own marks rune data as
		// present.
		tutorialUtility.IsRuneSetting = true;
	}

	public void CreateWildRune()
	{
    // Wild-rune cells are grouped by index 0 to 3 into sets of three, three, one and one cells.
    // They are written as floats in the same first-then-second order as the rune entries. Cell
    // (1,1) appears in both set 0 and set 2.
    tutorialUtility.setWildRuneList[0].Add(new Vector2(1f,1f));
    tutorialUtility.setWildRuneList[0].Add(new Vector2(2f,2f));
    tutorialUtility.setWildRuneList[0].Add(new Vector2(3f,1f));

    tutorialUtility.setWildRuneList[1].Add(new Vector2(1f,2f));
    tutorialUtility.setWildRuneList[1].Add(new Vector2(1f,4f));
    tutorialUtility.setWildRuneList[1].Add(new Vector2(4f,1f));

    tutorialUtility.setWildRuneList[2].Add(new Vector2(1f,1f));

    tutorialUtility.setWildRuneList[3].Add(new Vector2(2f,4f));
	}

  public void UserMustBeWays()
  {
    //조건1
    tutorialUtility.setUserWayList[0].Add(new Vector2(0,4));
    // Starts after (0,4) and runs down the three MACHINE cells of the opening board, (0,4), (1,4) and
    // (2,4), then (3,3), (4,3) and (5,3).
    tutorialUtility.setUserWayList[0].Add(new Vector2(1,4));
    tutorialUtility.setUserWayList[0].Add(new Vector2(2,4));
    tutorialUtility.setUserWayList[0].Add(new Vector2(3,3));
    tutorialUtility.setUserWayList[0].Add(new Vector2(4,3));
    tutorialUtility.setUserWayList[0].Add(new Vector2(5,3));

    //조건2
    tutorialUtility.setUserWayList[1].Add(new Vector2(5,4));
    // Path 1 runs along first number 5 from (5,4) to (5,2). On the opening board these cells hold
    // ELEMENTAL, MACHINE and AQUA. (5,3) also ends path 0, so the two player paths share that
    // cell.
    tutorialUtility.setUserWayList[1].Add(new Vector2(5,3));
    tutorialUtility.setUserWayList[1].Add(new Vector2(5,2));
  }

  public void EnemyWay()
  {
    //조건1
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(0,0));
    // Continues from (0,0). The opening board puts DRAGON at (0,0), (0,1) and (1,1), and the path
    // then passes through wild spots (2,2) and (3,1).
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(0,1));
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(1,1));
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(2,2));
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(3,1));
    // The state name goes at the same index as the enemy path it follows. string.Format with no
    // arguments and no braces in its text returns the text unchanged.
    tutorialUtility.NextTutorialState[0] = string.Format("Tutorial_10101_03");
    
    //조건2
    tutorialUtility.setEnemyWayList[1].Add(new Vector2(0,4));
    // Enemy path 1 starts at (0,4), where user path 0 starts. Each step moves to a neighbouring
    // cell, diagonals included, for example (0,4) to (1,3) and (3,3) to (4,4). On the opening
    // board (1,3) holds DRAGON and (4,4) DEVIL, while the other four cells are MACHINE.
    tutorialUtility.setEnemyWayList[1].Add(new Vector2(1,3));
    tutorialUtility.setEnemyWayList[1].Add(new Vector2(1,4));
    tutorialUtility.setEnemyWayList[1].Add(new Vector2(2,4));
    tutorialUtility.setEnemyWayList[1].Add(new Vector2(3,3));
    tutorialUtility.setEnemyWayList[1].Add(new Vector2(4,4));
    tutorialUtility.NextTutorialState[1] = string.Format("Tutorial_10101_04");

    // Only EnemyWay raises IsEnemySetting; UserMustBeWays and CreateWildRune set no flag.
    tutorialUtility.IsEnemySetting = true;
  }

  /// <summary>
  /// Bombs are handed out in list order: a CROSS first, then a COLUMN.
  /// </summary>
  public void BombOrder()
  {
    tutorialUtility.setBombTypeList.Add(BOMB_TYPE.CROSS);
    tutorialUtility.setBombTypeList.Add(BOMB_TYPE.COLUMN);		
    // Clearing DontMakeBomb is the only change here besides the bomb list, and nothing in this
    // file sets it back to true.
    tutorialUtility.DontMakeBomb = false;
  }
}
