/*
 * Scripts the first puzzle tutorial by filling a PuzzleTutorialUtility with fixed data. This
 * covers a 6x6 starting board, the runes set on each later refill, wild rune positions, the paths
 * the player must trace, and the enemy's paths, each enemy path with a NextTutorialState name.
 * Each method only appends to the utility's indexed lists, and the board and enemy methods raise a
 * flag once their entries are in. Index 0 of setRuneInfoList holds the start board and indexes 1
 * to 6 hold refills, while the other lists are filled at indexes 0 and 1. The class keeps no state
 * besides the utility reference.
 */
using UnityEngine;

public class PuzzleTutorial1Data
{
	/// <summary>
	/// Every filling method uses this without a null check, so it must be set, by the constructor
	/// or by Init, before any of them runs.
	/// </summary>
	private PuzzleTutorialUtility tutorialUtility;

	public PuzzleTutorial1Data(PuzzleTutorialUtility _Utility)
	{
		tutorialUtility = _Utility;
	}

	/// <summary>
	/// Creates a fresh utility only when none was passed in; a utility given to the constructor is
	/// kept as it is.
	/// </summary>
	public void Init()
	{
		if (tutorialUtility == null)
		{
			tutorialUtility = new PuzzleTutorialUtility();
		}
	}

	/// <summary>
	/// Appends 36 entries to setRuneInfoList[0], one for each pair with both coordinates from 0 to
	/// 5, grouped by first coordinate. The list at index 0 must already exist. Entries are
	/// appended, not replaced, so calling this twice leaves 72 entries with every cell listed
	/// twice.
	/// </summary>
	public void StartBoard()
	{
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 0, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 2, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 3, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 4, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 5, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 3, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 4, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 5, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 1, SkillData.RuneType.MACHINE));
		// The pairs (1,2), (2,2) and (3,2) are all ELEMENTAL. Likewise (2,3), (3,3) and (4,3) are
		// all NATURE, and those same three pairs make up setUserWayList[0].
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 3, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 4, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 5, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 1, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 3, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 4, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 5, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 0, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 1, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 2, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 3, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 4, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 5, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 0, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 1, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 2, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 4, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 5, SkillData.RuneType.MACHINE));
		// Raised only after all 36 entries have been added.
		tutorialUtility.IsRuneSetting = true;
	}

	/// <summary>
	/// Fills refill lists 1 to 6 in one call, so each of those indexes must already exist. The
	/// second coordinate runs from 6 to 9, past the 0 to 5 range of the start board. Lists 1 and 2
	/// hold 3 entries each, lists 3, 4 and 5 hold 6 each, and list 6 holds 11. Lists 4 and 5 are
	/// identical.
	/// </summary>
	public void RefillSettingRunes()
	{
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.DRAGON));
		// (5,6) and (5,7) give two entries at the same first coordinate. List 6 extends this
		// pattern to four entries at first coordinate 5, second coordinates 6 to 9.
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 7, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 7, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 7, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 7, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[5].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 7, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 7, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 8, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 7, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 7, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 8, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[6].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 9, SkillData.RuneType.DRAGON));
		// StartBoard sets this same flag, so the flag alone does not show which of the two methods
		// has run.
		tutorialUtility.IsRuneSetting = true;
	}

	/// <summary>
	/// Adds three wild rune positions at each of indexes 0 and 1, as Vector2 pairs with
	/// whole-number components. Position (3,3) appears in both lists. Unlike the board and enemy
	/// methods, it raises no flag.
	/// </summary>
	public void CreateWildRune()
	{
		tutorialUtility.setWildRuneList[0].Add(new Vector2(3f, 3f));
		tutorialUtility.setWildRuneList[0].Add(new Vector2(3f, 4f));
		tutorialUtility.setWildRuneList[0].Add(new Vector2(4f, 3f));
		tutorialUtility.setWildRuneList[1].Add(new Vector2(1f, 2f));
		tutorialUtility.setWildRuneList[1].Add(new Vector2(3f, 3f));
		tutorialUtility.setWildRuneList[1].Add(new Vector2(4f, 1f));
	}

	/// <summary>
	/// Stores the paths the player must trace: three points at index 0 and six at index 1.
	/// Consecutive points in list 0 change only the first component, from (2,3) to (3,3) to (4,3).
	/// List 1 starts with a step from (1,4) to (2,3) that changes both components.
	/// </summary>
	public void UserMustBeWays()
	{
		tutorialUtility.setUserWayList[0].Add(new Vector2(2f, 3f));
		tutorialUtility.setUserWayList[0].Add(new Vector2(3f, 3f));
		tutorialUtility.setUserWayList[0].Add(new Vector2(4f, 3f));
		tutorialUtility.setUserWayList[1].Add(new Vector2(1f, 4f));
		tutorialUtility.setUserWayList[1].Add(new Vector2(2f, 3f));
		tutorialUtility.setUserWayList[1].Add(new Vector2(3f, 3f));
		tutorialUtility.setUserWayList[1].Add(new Vector2(4f, 2f));
		tutorialUtility.setUserWayList[1].Add(new Vector2(5f, 2f));
		tutorialUtility.setUserWayList[1].Add(new Vector2(5f, 3f));
	}

	/// <summary>
	/// Pairs each enemy path with the NextTutorialState entry at the same index: three points with
	/// Tutorial_00001_01 at index 0, and six points with Tutorial_00001_02 at index 1.
	/// NextTutorialState must therefore already hold at least two slots. IsEnemySetting is raised
	/// last, after both paths and both names are stored.
	/// </summary>
	public void EnemyWay()
	{
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(2f, 4f));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(3f, 4f));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(4f, 4f));
		// string.Format with no placeholders and no arguments returns the text unchanged.
		tutorialUtility.NextTutorialState[0] = string.Format("Tutorial_00001_01");
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(2f, 1f));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(3f, 1f));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(4f, 1f));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(4f, 2f));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(5f, 2f));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(5f, 3f));
		tutorialUtility.NextTutorialState[1] = string.Format("Tutorial_00001_02");
		tutorialUtility.IsEnemySetting = true;
	}
}
