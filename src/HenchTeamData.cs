using UnityEngine;

/// <summary>
/// A team of up to three henches: slot 0 is the leader, slot 1 the assist and slot 2 a rented
/// friend's hench in battle. The team fights with the sum of its members' stats.
/// </summary>
public class HenchTeamData : DataObject
{
	// Teams "1" to "5" are for the dungeons; this one is the arena team.
	public const string PVPTeamID = "6";

	public HenchUserData[] Member;

	// Set on the player's current team.
	public bool IsInUse;

	public HenchTeamData()
	{
		ID = string.Empty;
		Member = new HenchUserData[3];
		IsInUse = false;
	}

	public HenchUserData GetMember(int index)
	{
		return Member[index];
	}

	public void SetMember(int index, HenchUserData hench)
	{
		Member[index] = hench;
	}

	public bool IsMember(HenchUserData hench)
	{
		if (hench == null)
		{
			return false;
		}

		for (int i = 0; i < Member.Length; i++)
		{
			if (Member[i] != null && Member[i].ID.Equals(hench.ID))
			{
				return true;
			}
		}
		return false;
	}

	// Same ID and the same henches in the same slots.
	public bool IsEqual(HenchTeamData other)
	{
		if (other == null || !ID.Equals(other.ID))
		{
			return false;
		}

		for (int i = 0; i < Member.Length; i++)
		{
			if (Member[i] != other.Member[i])
			{
				return false;
			}
		}
		return true;
	}

	// The copy has its own slots; the henches are shared.
	public HenchTeamData Clone()
	{
		HenchTeamData clone = (HenchTeamData)MemberwiseClone();
		clone.Member = (HenchUserData[])Member.Clone();
		return clone;
	}

	/// <summary>
	/// Skills 0 and 1 are the leader's first two, 2 is the assist's first and 3 the rented hench's
	/// first; a missing member or skill gives null.
	/// </summary>
	public SkillData GetSkill(int index)
	{
		HenchUserData member = null;
		int skillIndex = 0;

		if (index == 0 || index == 1)
		{
			member = Member[0];
			skillIndex = index;
		}
		else if (index == 2 || index == 3)
		{
			member = Member[index - 1];
		}

		if (member == null || member.Skill == null || member.Skill.Length <= skillIndex)
		{
			return null;
		}
		return member.Skill[skillIndex];
	}

	public int HP
	{
		get
		{
			int sum = 0;
			for (int i = 0; i < Member.Length; i++)
			{
				if (Member[i] != null) sum += Member[i].HP;
			}
			return sum;
		}
	}

	public int Attack
	{
		get
		{
			int sum = 0;
			for (int i = 0; i < Member.Length; i++)
			{
				if (Member[i] != null) sum += Member[i].Attack;
			}
			return sum;
		}
	}

	public int Speed
	{
		get
		{
			int sum = 0;
			for (int i = 0; i < Member.Length; i++)
			{
				if (Member[i] != null) sum += Member[i].Speed;
			}
			return sum;
		}
	}

	public int Special
	{
		get
		{
			int sum = 0;
			for (int i = 0; i < Member.Length; i++)
			{
				if (Member[i] != null) sum += Member[i].Special;
			}
			return sum;
		}
	}

	public int PowerRate
	{
		get { return HP + Attack + Speed + Special; }
	}

	/// <summary>
	/// A fresh roll on every read: one percent of critical chance per ten points of Special.
	/// </summary>
	public bool HasCritical
	{
		get { return Random.Range(1, 101) <= Special / 10; }
	}

	/// <summary>
	/// Each member's own bomb by slot, null for an empty slot.
	/// </summary>
	public BombData[] GetAllBombDataForCreat()
	{
		BombData[] bombs = new BombData[Member.Length];
		for (int i = 0; i < Member.Length; i++)
		{
			bombs[i] = (Member[i] != null) ? new BombData(Member[i]) : null;
		}
		return bombs;
	}

	// The members' bombs without the empty slots, to pick a boost bomb from.
	public BombData[] GetAllBombdataForBoost()
	{
		System.Collections.Generic.List<BombData> bombs = new System.Collections.Generic.List<BombData>();
		for (int i = 0; i < Member.Length; i++)
		{
			if (Member[i] != null)
			{
				bombs.Add(new BombData(Member[i]));
			}
		}
		return bombs.ToArray();
	}

	// The first member's bomb, leader first, made from this rune; null when none is.
	public BombData GetBomb(SkillData.RuneType runeType)
	{
		for (int i = 0; i < Member.Length; i++)
		{
			if (Member[i] != null && Member[i].RaceToRuneType == runeType)
			{
				return new BombData(Member[i]);
			}
		}
		return null;
	}

	// The first bomb of this rune whose condition a chain of runeCount runes meets.
	public BombData GetBombCanCreate(SkillData.RuneType runeType, int runeCount)
	{
		for (int i = 0; i < Member.Length; i++)
		{
			if (Member[i] != null && Member[i].RaceToRuneType == runeType && Member[i].BombCondition > 0 && runeCount >= Member[i].BombCondition)
			{
				return new BombData(Member[i]);
			}
		}
		return null;
	}

	/// <summary>
	/// Bombs a chain of runeCount runes makes with GetBomb's bomb: condition 4 and 8 runes give 2.
	/// </summary>
	public int GetNumOfBombCanCreate(SkillData.RuneType runeType, int runeCount)
	{
		BombData bomb = GetBomb(runeType);
		if (bomb == null || bomb.BombCondition <= 0)
		{
			return 0;
		}
		return runeCount / bomb.BombCondition;
	}

	public override string ToString()
	{
		string retVal = this.GetType() + "////////////";
		retVal += "\nID:" + this.ID + " IsInUse:" + this.IsInUse;
		for (int i = 0; i < Member.Length; i++)
		{
			retVal += "\nMember" + i + ":" + ((Member[i] != null) ? Member[i].ID + "(" + Member[i].HenchID + ")" : "EMPTY");
		}
		return retVal;
	}
}
