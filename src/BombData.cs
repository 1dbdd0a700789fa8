using UnityEngine;

/// <summary>
/// A bomb a hench or an aid can make: its kind and level, the rune it is made from, and how many of
/// those runes one chain needs per bomb.
/// </summary>
public class BombData
{
	public BOMB BombKind;
	public BOMB_LEVEL BombLevel;
	public BOMB_TYPE ExplosionType;
	public SkillData.RuneType RuneType;
	// Runes of RuneType one chain needs per bomb; 8 runes at condition 4 make 2 bombs.
	public int BombCondition;

	public BombData()
	{
		BombKind = BOMB.INVALID;
		BombLevel = BOMB_LEVEL.INVALID;
		ExplosionType = BOMB_TYPE.INVALID;
		RuneType = SkillData.RuneType.INVALID;
		BombCondition = 0;
	}

	/// <summary>
	/// An aid bomb; its rune is chosen later by SetRuneType.
	/// </summary>
	public BombData(BOMB kind, BOMB_LEVEL level, int condition) : this()
	{
		BombKind = kind;
		BombLevel = level;
		BombCondition = condition;
	}

	/// <summary>
	/// The hench's own bomb, made from the rune of its race.
	/// </summary>
	public BombData(HenchUserData hench) : this()
	{
		BombKind = hench.BombKind;
		BombLevel = hench.BombLevel;
		BombCondition = hench.BombCondition;
		RuneType = hench.RaceToRuneType;
	}

	/// <summary>
	/// Takes the rune of the resulting hench's race, or any of the six colours when the result is
	/// not known yet, and returns this same object.
	/// </summary>
	public BombData SetRuneType(HenchData resultHench)
	{
		if (resultHench == null)
		{
			// The int Range excludes its maximum, so this gives 1 to 6.
			RuneType = (SkillData.RuneType)Random.Range((int)SkillData.RuneType.INVALID + 1, (int)SkillData.RuneType.ELEMENTAL + 1);
		}
		else
		{
			RuneType = HenchData.HenchRaceToRuneType(resultHench.Race);
		}

		return this;
	}
}
