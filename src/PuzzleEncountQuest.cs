/*
 * Keeps per-battle tallies of bomb explosions, created bombs by level, collected runes by type,
 * longest rune, skills used and a bonus coin count, and answers encounter-quest condition queries
 * from them. All counters are static, so every instance reads and writes the same values, and
 * Start on any instance resets them all through Init. Writes go through instance properties whose
 * setters accept a value only while the turn manager and puzzle manager exist and it is the
 * player's turn. Writes made at any other time are dropped without notice. Quest checks read
 * through the static GetEQConditionCount, which needs no instance.
 */
using UnityEngine;

public class PuzzleEncountQuest : MonoBehaviour
{
	/// <summary>
	/// Static, so one copy is shared by every instance and lasts until Init runs again.
	/// </summary>
	private static int totalExplosionBomb;
	private static int chainExplosionBomb;
	private static int createdBomb_Lev1;
	private static int createdBomb_Lev2;
	private static int createdBomb_Lev3;
	private static int totalCollectedRune;
	private static int dragonRune;
	private static int devilRune;
	private static int natureRune;
	private static int aquaRune;
	private static int elementalRune;
	private static int machineRune;
	private static int racialRune;
	private static int longestRune;
	private static int totalUsedSkill;
	private static int BonusCoinCount;

	/// <summary>
	/// Each instance's Start wipes the shared tallies, so adding a second instance mid-battle
	/// clears the counts gathered so far.
	/// </summary>
	private void Start()
	{
		Init();
	}

	/// <summary>
	/// Zeroes all sixteen counters, including racialRune and BonusCoinCount, with no turn gate, so
	/// it resets them even outside the player's turn.
	/// </summary>
	public void Init()
	{
		totalExplosionBomb = 0;
		chainExplosionBomb = 0;
		createdBomb_Lev1 = 0;
		createdBomb_Lev2 = 0;
		createdBomb_Lev3 = 0;
		totalCollectedRune = 0;
		dragonRune = 0;
		devilRune = 0;
		natureRune = 0;
		aquaRune = 0;
		elementalRune = 0;
		machineRune = 0;
		racialRune = 0;
		longestRune = 0;
		totalUsedSkill = 0;
		BonusCoinCount = 0;
	}

	public int TotalExplosionBomb
	{
		get
		{
			return totalExplosionBomb;
		}
		// A rejected write leaves the field untouched rather than throwing. If a caller runs
		// TotalExplosionBomb += 1 while the enemy acts and the count is 5, the getter returns 5,
		// the set is ignored and the count stays 5. The same four-part gate repeats in every
		// setter below except BounsCoin.
		set
		{
			// The null checks come first so that, through short-circuit &&, IsPlayLastBomb and
			// Turn are read only once Singleton and PuzzleManager are known to exist.
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				totalExplosionBomb = value;
			}
		}
	}

	public int ChainExplosionBomb
	{
		get
		{
			return chainExplosionBomb;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				chainExplosionBomb = value;
			}
		}
	}

	public int CreatedBomb_Lev1
	{
		get
		{
			return createdBomb_Lev1;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				createdBomb_Lev1 = value;
			}
		}
	}

	public int CreatedBomb_Lev2
	{
		get
		{
			return createdBomb_Lev2;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				createdBomb_Lev2 = value;
			}
		}
	}

	public int CreatedBomb_Lev3
	{
		get
		{
			return createdBomb_Lev3;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				createdBomb_Lev3 = value;
			}
		}
	}

	public int TotalCollectedRune
	{
		get
		{
			return totalCollectedRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				totalCollectedRune = value;
			}
		}
	}
	public int DragonRune
	{
		get
		{
			return dragonRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				dragonRune = value;
			}
		}
	}

	public int DevilRune
	{
		get
		{
			return devilRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				devilRune = value;
			}
		}
	}

	public int NatureRune
	{
		get
		{
			return natureRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				natureRune = value;
			}
		}
	}

	public int AquaRune
	{
		get
		{
			return aquaRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				aquaRune = value;
			}
		}
	}

	public int ElementalRune
	{
		get
		{
			return elementalRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				elementalRune = value;
			}
		}
	}

	public int MachineRune
	{
		get
		{
			return machineRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				machineRune = value;
			}
		}
	}

	public int RacialRune
	{
		get
		{
			return racialRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				racialRune = value;
			}
		}
	}

	/// <summary>
	/// The setter stores whatever value it is given and keeps no maximum, so a caller that wants a
	/// longest value must compare before assigning.
	/// </summary>
	public int LongestRune
	{
		get
		{
			return longestRune;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				longestRune = value;
			}
		}
	}

	public int TotalUsedSkill
	{
		get
		{
			return totalUsedSkill;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && !TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				totalUsedSkill = value;
			}
		}
	}

	/// <summary>
	/// Gated the opposite way from the other counters: it accepts writes only while IsPlayLastBomb
	/// is true, on the player's turn. GetEQConditionCount has no case for this count, and the field
	/// is private, so this getter is the only way to read it.
	/// </summary>
	public int BounsCoin
	{
		get
		{
			return BonusCoinCount;
		}
		set
		{
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && TurnManager.Singleton.PuzzleManager.IsPlayLastBomb && TurnManager.Singleton.Turn == CurTurn.Player)
			{
				BonusCoinCount = value;
			}
		}
	}

	/// <summary>
	/// Copies the matching type's count into racialRune directly, bypassing the turn gate. A type
	/// not listed, such as INVALID, leaves racialRune unchanged.
	/// </summary>
	public void SetRacial(SkillData.RuneType mainHenchType)
	{
		if (mainHenchType == SkillData.RuneType.DRAGON)
		{
			racialRune = dragonRune;
		}
		else if (mainHenchType == SkillData.RuneType.AQUA)
		{
			racialRune = aquaRune;
		}
		else if (mainHenchType == SkillData.RuneType.DEVIL)
		{
			racialRune = devilRune;
		}
		else if (mainHenchType == SkillData.RuneType.MACHINE)
		{
			racialRune = machineRune;
		}
		else if (mainHenchType == SkillData.RuneType.NATURE)
		{
			racialRune = natureRune;
		}
		else if (mainHenchType == SkillData.RuneType.ELEMENTAL)
		{
			racialRune = elementalRune;
		}
	}

	/// <summary>
	/// Reads the rune type of team member 0 and returns the matching per-type count. If the turn
	/// manager, the team or member 0 is missing, runeType stays INVALID and the default case
	/// returns 0. It never reads the stored racialRune, so a value set through SetRacial or
	/// RacialRune does not change this result.
	/// </summary>
	private static int getLeaderHenchRacial()
	{
		SkillData.RuneType runeType = SkillData.RuneType.INVALID;
		if (TurnManager.Singleton != null && TurnManager.Singleton.PlayerHenchTeam != null && TurnManager.Singleton.PlayerHenchTeam.GetMember(0) != null)
		{
			runeType = TurnManager.Singleton.PlayerHenchTeam.GetMember(0).RaceToRuneType;
		}
		switch (runeType)
		{
		case SkillData.RuneType.DRAGON:
			return dragonRune;
		case SkillData.RuneType.AQUA:
			return aquaRune;
		case SkillData.RuneType.DEVIL:
			return devilRune;
		case SkillData.RuneType.MACHINE:
			return machineRune;
		case SkillData.RuneType.NATURE:
			return natureRune;
		case SkillData.RuneType.ELEMENTAL:
			return elementalRune;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Maps each quest condition kind to its counter, with no turn gate on reads. For example,
	/// RACIAL_RUNE with a leader of type AQUA and aquaRune at 7 returns 7 through
	/// getLeaderHenchRacial. Any kind without a case returns 0, which a quest check cannot tell
	/// apart from a counter that is still zero.
	/// </summary>
	public static int GetEQConditionCount(EncounterQuestData.CountCondKind kind)
	{
		switch (kind)
		{
		case EncounterQuestData.CountCondKind.TOTAL_EXPLOSION_BOMB:
			return totalExplosionBomb;
		case EncounterQuestData.CountCondKind.CHAIN_EXPLOSION_BOMB:
			return chainExplosionBomb;
		case EncounterQuestData.CountCondKind.CREATED_BOMB_LEVEL1:
			return createdBomb_Lev1;
		case EncounterQuestData.CountCondKind.CREATED_BOMB_LEVEL2:
			return createdBomb_Lev2;
		case EncounterQuestData.CountCondKind.CREATED_BOMB_LEVEL3:
			return createdBomb_Lev3;
		case EncounterQuestData.CountCondKind.TOTAL_COLLECTED_RUNE:
			return totalCollectedRune;
		case EncounterQuestData.CountCondKind.DRAGON_RUNE:
			return dragonRune;
		case EncounterQuestData.CountCondKind.DEVIL_RUNE:
			return devilRune;
		case EncounterQuestData.CountCondKind.NATURE_RUNE:
			return natureRune;
		case EncounterQuestData.CountCondKind.AQUA_RUNE:
			return aquaRune;
		case EncounterQuestData.CountCondKind.ELEMENTAL_RUNE:
			return elementalRune;
		case EncounterQuestData.CountCondKind.MACHINE_RUNE:
			return machineRune;
		case EncounterQuestData.CountCondKind.RACIAL_RUNE:
			return getLeaderHenchRacial();
		case EncounterQuestData.CountCondKind.LONGEST_RUNE:
			return longestRune;
		case EncounterQuestData.CountCondKind.TOTAL_USED_SKILL:
			return totalUsedSkill;
		default:
			return 0;
		}
	}
}
