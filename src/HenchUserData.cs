/// <summary>
/// One hench the player owns: HenchData.Copy stamps the kind's base values on it, and
/// HenchUserDataTable adds the owned level, experience and stats.
/// </summary>
public class HenchUserData : DataObject
{
	// ID is the owned copy's custom id; HenchID is the HenchData kind.
	public string HenchID;
	public string Name;

	public int Level;
	public int MaxLevel;
	public int Exp;
	// Experience gained inside the current level, and the experience the level needs.
	public int ExpStartFromZero;
	public int EndExpStartFromZero;

	public HenchData.HenchRace Race;
	public HenchData.HenchRarity Rarity;

	public int HP;
	public int Attack;
	public int Speed;
	public int Special;

	public SkillData[] Skill;

	public BOMB BombKind;
	public BOMB_LEVEL BombLevel;
	public int BombCondition;
	public string BombNameID;
	public string BombDescriptionID;

	public bool IsFavorite;

	public HenchUserData()
	{
		ID = HenchID = Name = string.Empty;
		Level = MaxLevel = Exp = ExpStartFromZero = EndExpStartFromZero = 0;

		Race = HenchData.HenchRace.INVALID;
		Rarity = HenchData.HenchRarity.INVALID;

		HP = Attack = Speed = Special = 0;

		Skill = new SkillData[3];

		BombKind = BOMB.INVALID;
		BombLevel = BOMB_LEVEL.INVALID;
		BombCondition = 0;
		BombNameID = BombDescriptionID = string.Empty;

		IsFavorite = false;
	}

	public SkillData.RuneType RaceToRuneType
	{
		get { return HenchData.HenchRaceToRuneType(Race); }
	}

	// Same icon name as HenchData.GetThumbnailID, for a hench known only by its kind.
	public static string GetThumbnailID(string henchID)
	{
		return "icon_" + henchID;
	}

	public string GetThumbnailID()
	{
		return GetThumbnailID(HenchID);
	}

	/// <summary>
	/// A copy with its own skill array; the SkillData records themselves are shared.
	/// </summary>
	public HenchUserData Clone()
	{
		HenchUserData clone = (HenchUserData)MemberwiseClone();
		clone.Skill = (SkillData[])Skill.Clone();
		return clone;
	}

	public override string ToString()
	{
		string retVal = this.GetType() + "////////////";
		retVal += "\nID:" + this.ID + " HenchID:" + this.HenchID + " Name:" + this.Name + " Level:" + this.Level + " MaxLevel:" + this.MaxLevel + " Exp:" + this.Exp;
		retVal += "\nRace:" + this.Race + " Rarity:" + this.Rarity + " IsFavorite:" + this.IsFavorite;
		retVal += "\nHP:" + this.HP + " Attack:" + this.Attack + " Speed:" + this.Speed + " Special:" + this.Special;
		retVal += "\nBombKind:" + this.BombKind + " BombLevel:" + this.BombLevel + " BombCondition:" + this.BombCondition;
		return retVal;
	}
}
