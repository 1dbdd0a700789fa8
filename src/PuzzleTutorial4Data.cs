/*
 * Scripts one puzzle tutorial stage by filling lists on a shared PuzzleTutorialUtility. It sets a
 * fixed 6 by 6 starting board, four queued refills of a single type each, two traces the user must
 * draw and two enemy traces. Each method only appends to lists held by that utility, so the data
 * lives there and this class keeps nothing but the reference. Init should run before the fill
 * methods when the constructor got null, since each fill method dereferences the utility. The two
 * rune methods end by setting IsRuneSetting, and the trace methods leave that flag alone.
 */
using UnityEngine;

public class PuzzleTutorial4Data {
	/// <summary>
	/// Every method here appends into this utility's lists, so whoever holds the same instance sees
	/// the queued boards and traces.
	/// </summary>
	private PuzzleTutorialUtility tutorialUtility;

	/// <summary>
	/// Stores the given utility as it is; a null argument is accepted here and replaced only when
	/// Init runs.
	/// </summary>
	public PuzzleTutorial4Data(PuzzleTutorialUtility _Utility)
	{
		tutorialUtility = _Utility;
	}

	public void Init()
	{
		// Creates a fresh utility only when none was supplied, so a passed-in instance keeps its
		// lists; calling Init again does nothing once the field is set.
		if (tutorialUtility == null)
		{
			tutorialUtility = new PuzzleTutorialUtility();
		}
	}

	public void StartBoard()
	{
		// The board is 6 by 6, with both indices running 0..5. The second index alone picks the
		// tile type: 0 AQUA, 1 NATURE, 2 ELEMENTAL, 3 DEVIL, 4 DRAGON, 5 MACHINE. So every line sharing
		// a second index is one colour, and each of those lines is a full match of six.
		// setRuneInfoList must already hold a list at index 0, or this throws.
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 4, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 5, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 4, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 5, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 4, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 5, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 4, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 5, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 4, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 5, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 0, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 1, SkillData.RuneType.NATURE));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 2, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 3, SkillData.RuneType.DEVIL));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 4, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[0].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 5, SkillData.RuneType.MACHINE));
		// Set only after all 36 entries are in the list. Nothing shown resets the flag or clears
		// the list, so calling StartBoard twice appends a second set of 36 entries behind the
		// first.
		tutorialUtility.IsRuneSetting = true;
	}

	/// <summary>
	/// Queues four refills in setRuneInfoList slots 1 to 4, six entries each, all of one type per
	/// slot: slot 1 ELEMENTAL, slot 2 AQUA, slot 3 DRAGON, slot 4 MACHINE. The entries sit at
	/// second index 6, one past the 0..5 range of the starting board, while the first index runs
	/// 0..5 as before. Those slots must already exist, or this throws.
	/// </summary>
	public void RefillSettingRunes()
	{
		// Slot numbers continue after StartBoard's slot 0, so the board and its refills sit in one
		// list of lists; moving a block to another index changes which type lands in which slot.
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.ELEMENTAL));
		tutorialUtility.setRuneInfoList[1].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.ELEMENTAL));

		// Slot 2 holds AQUA, the type that the starting board puts at second index 0, the line
		// that user trace 0 follows.
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.AQUA));
		tutorialUtility.setRuneInfoList[2].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.AQUA));

		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.DRAGON));
		tutorialUtility.setRuneInfoList[3].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.DRAGON));

		// Slot 4 is the last slot filled here; a fifth refill would need setRuneInfoList to hold
		// an index 5 as well.
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(0, 6, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(1, 6, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(2, 6, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(3, 6, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(4, 6, SkillData.RuneType.MACHINE));
		tutorialUtility.setRuneInfoList[4].Add(new PuzzleTutorialUtility.SettingRuneInfo(5, 6, SkillData.RuneType.MACHINE));

		// The same flag that StartBoard sets; it is raised once for all four slots, not once per
		// slot.
		tutorialUtility.IsRuneSetting = true;
	}

	/// <summary>
	/// Appends the two traces the user is expected to draw, each one walking the first index from 0
	/// to 5 in order along a single line of six. Repeated calls append duplicate points.
	/// </summary>
	public void UserMustBeWays()
	{
		// The points follow the same index order as SettingRuneInfo: the first value runs 0..5 and
		// the second stays fixed. Trace 0 sits on second index 0, which is the AQUA line of the
		// starting board. setUserWayList must hold lists at indices 0 and 1.
		tutorialUtility.setUserWayList[0].Add(new Vector2(0, 0));
		tutorialUtility.setUserWayList[0].Add(new Vector2(1, 0));
		tutorialUtility.setUserWayList[0].Add(new Vector2(2, 0));
		tutorialUtility.setUserWayList[0].Add(new Vector2(3, 0));
		tutorialUtility.setUserWayList[0].Add(new Vector2(4, 0));
		tutorialUtility.setUserWayList[0].Add(new Vector2(5, 0));

		// Trace 1 sits on second index 2. On the starting board that line is ELEMENTAL, but by this
		// turn the tiles there depend on the refills queued before it.
		tutorialUtility.setUserWayList[1].Add(new Vector2(0, 2));
		tutorialUtility.setUserWayList[1].Add(new Vector2(1, 2));
		tutorialUtility.setUserWayList[1].Add(new Vector2(2, 2));
		tutorialUtility.setUserWayList[1].Add(new Vector2(3, 2));
		tutorialUtility.setUserWayList[1].Add(new Vector2(4, 2));
		tutorialUtility.setUserWayList[1].Add(new Vector2(5, 2));
	}

	/// <summary>
	/// Appends two enemy traces, both along second index 2, the same line as user trace 1, with
	/// points in the same 0..5 order as the user traces. setEnemyWayList must hold lists at indices
	/// 0 and 1, or this throws.
	/// </summary>
	public void EnemyWay()
	{
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(0, 2));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(1, 2));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(2, 2));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(3, 2));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(4, 2));
		tutorialUtility.setEnemyWayList[0].Add(new Vector2(5, 2));

		// The second trace repeats the first point for point, so both enemy entries cover the same
		// six positions; changing one without the other makes them differ.
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(0, 2));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(1, 2));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(2, 2));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(3, 2));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(4, 2));
		tutorialUtility.setEnemyWayList[1].Add(new Vector2(5, 2));

	}
}
