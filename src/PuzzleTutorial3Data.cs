/*
 * Loads fixed data for tutorial stage 3 into a shared PuzzleTutorialUtility, in the same shape as
 * stage 2. The data covers an opening 6x6 grid of rune types, two further rune batches, three sets
 * of wild-rune cells, one player path, one enemy path with its next state, and a bomb order. Each
 * method appends to lists the utility already holds. StartBoard, RefillSettingRunes and EnemyWay
 * also raise flags, and BombOrder clears DontMakeBomb. Init replaces the utility only when the
 * constructor received null.
 */
using UnityEngine;

public class PuzzleTutorial3Data
{
	// ----------------------------------------------
	// 튜토리얼 3에서 사용되는 함수들을 정리
	// ----------------------------------------------
	private PuzzleTutorialUtility tutorialUtility;
	
	// ----------------------------------------------
	// 초기화
	// ----------------------------------------------
	public PuzzleTutorial3Data(PuzzleTutorialUtility _Utility)
	{
		// The utility is stored by reference, so the caller's utility is the one filled. If it is
		// null and Init is not called, every other method throws on its first access.
		tutorialUtility = _Utility;
	}
	
	public void Init()
	{
		// A utility created here is reachable only through this object, so whoever passed null
		// never sees the entries written into it.
		if( tutorialUtility == null)
			tutorialUtility = new PuzzleTutorialUtility();
	}
	
	// ----------------------------------------------
	// 보드 배치
	// ----------------------------------------------
	public void StartBoard()
	{
    // Thirty-six entries, six for each first number 0 to 5, fill index 0. MACHINE at (0,5), (1,4),
    // (2,5), (3,3), (3,4), (4,1) and (4,2) carries the player path below. NATURE at (2,2), (3,1),
    // (3,0) and (4,0) carries the enemy path. Nothing clears the list first, so repeat calls
    // append duplicates.
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,0, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,1, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,2, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,3, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,4, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,5, SkillData.RuneType.MACHINE));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,0, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,1, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,2, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,3, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,4, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,5, SkillData.RuneType.NATURE));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,0, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,1, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,2, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,3, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,4, SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,5, SkillData.RuneType.MACHINE));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,0, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,1, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,2, SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,3, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,4, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,5, SkillData.RuneType.AQUA));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,0, SkillData.RuneType.NATURE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,1, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,2, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,3, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,4, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,5, SkillData.RuneType.DRAGON));

    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,0, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,1, SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,2, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,3, SkillData.RuneType.ELEMENTAL));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,4, SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5,5, SkillData.RuneType.AQUA));
		
		// The flag is raised only after the full grid has been appended.
		tutorialUtility.IsRuneSetting = true;
	}

	public void RefillSettingRunes()
	{
    // Batch 1 has eight entries starting at second number 6, past the opening board's 0 to 5
    // range. First numbers 0 to 4 each get one at 6, first number 3 stacks three (6 to 8) and
    // first number 4 stacks two (6 and 7). First number 5 gets none.
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(0,6,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(1,6,SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,7,SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,8,SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,6,SkillData.RuneType.DRAGON));
    tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,7,SkillData.RuneType.DEVIL));

    // Batch 2 has four entries on first numbers 2 to 4 only, with two of them stacked on first
    // number 3.
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(2,6,SkillData.RuneType.DEVIL));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,6,SkillData.RuneType.AQUA));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(3,7,SkillData.RuneType.MACHINE));
    tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(4,6,SkillData.RuneType.DEVIL));
		
		tutorialUtility.IsRuneSetting = true;
	}

	public void CreateWildRune()
	{
    // There are three wild-cell sets. Set 0 includes (3,2), which is AQUA on the opening board yet
    // lies inside the MACHINE player path. (2,3) appears in sets 1 and 2, and (3,2) appears in
    // sets 0 and 2.
    tutorialUtility.setWildRuneList[0].Add(new Vector2(1f,1f));
    tutorialUtility.setWildRuneList[0].Add(new Vector2(3f,2f));
    tutorialUtility.setWildRuneList[0].Add(new Vector2(3f,3f));

    tutorialUtility.setWildRuneList[1].Add(new Vector2(2f,3f));
    tutorialUtility.setWildRuneList[1].Add(new Vector2(4f,4f));

    tutorialUtility.setWildRuneList[2].Add(new Vector2(1f,2f));
    tutorialUtility.setWildRuneList[2].Add(new Vector2(2f,3f));
    tutorialUtility.setWildRuneList[2].Add(new Vector2(3f,2f));
	}

  public void UserMustBeWays()
  {
    //조건1
    tutorialUtility.setUserWayList[0].Add(new Vector2(0,5));
    // The player path begins at (0,5), and every step reaches a neighbouring cell, diagonals
    // included. It zig-zags (0,5), (1,4), (2,5), (3,4), then runs along first number 3 to (3,2)
    // before turning to (4,2) and (4,1). Seven of the eight cells are MACHINE on the opening
    // board; (3,2) is AQUA.
    tutorialUtility.setUserWayList[0].Add(new Vector2(1,4));
    tutorialUtility.setUserWayList[0].Add(new Vector2(2,5));
    tutorialUtility.setUserWayList[0].Add(new Vector2(3,4));
    tutorialUtility.setUserWayList[0].Add(new Vector2(3,3));
    tutorialUtility.setUserWayList[0].Add(new Vector2(3,2));
    tutorialUtility.setUserWayList[0].Add(new Vector2(4,2));
    tutorialUtility.setUserWayList[0].Add(new Vector2(4,1));
  }

  public void EnemyWay()
  {
    //조건1
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(2,2));
    // The enemy path begins at (2,2), moves diagonally to (3,1), then goes to (3,0) and (4,0); all
    // four cells are NATURE on the opening board. Only index 0 is filled here, so this stage sets
    // one enemy path and one next state.
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(3,1));
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(3,0));
    tutorialUtility.setEnemyWayList[0].Add(new Vector2(4,0));
    // The state name shares index 0 with the enemy path above.
    tutorialUtility.NextTutorialState[0] = string.Format("Tutorial_10102_01");

    tutorialUtility.IsEnemySetting = true;
  }

  /// <summary>
  /// Two COLUMN bombs come before a CROSS here, the reverse of stage 2's order. Duplicate entries
  /// are meant to stay in the list, since each one is used in turn.
  /// </summary>
  public void BombOrder()
  {
    // Entries are appended in call order, so COLUMN sits at positions 0 and 1 and CROSS at
    // position 2.
    tutorialUtility.setBombTypeList.Add(BOMB_TYPE.COLUMN);
    tutorialUtility.setBombTypeList.Add(BOMB_TYPE.COLUMN);
    tutorialUtility.setBombTypeList.Add(BOMB_TYPE.CROSS);
    // DontMakeBomb is cleared once the list holds all three types, and nothing in this file sets
    // it back.
    tutorialUtility.DontMakeBomb = false;
  }
}
