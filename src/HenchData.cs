/*
 * Describes one hench type as loaded from data: its identity, level range, race, rarity, base
 * stats, three skill ID slots and bomb rune settings. Copy stamps these values onto a
 * HenchUserData and resolves each skill ID to a SkillData through SkillDataTable.Singleton. The
 * static helpers map a race to a rune type by enum member name and step through a six-race
 * advantage cycle defined by WeakStrongType's numbering. The two color tables each hold six
 * entries, the same count as the HenchRarity values.
 */
using System;
using UnityEngine;

public class HenchData : DataObject
{
    //===========================================================
    //	Constants
    //===========================================================

    public static readonly Color ADVANTAGEOUS_COLOR = new Color(0.4353f, 0.957f, 0.0824f, 1f);
    public static readonly Color DISADVANTAGEOUS_COLOR = new Color(0.957f, 0.271f, 0.0824f);
    /// <summary>
    /// Six hex color strings, the same count as the HenchRarity values from INVALID to LEGENDARY.
    /// </summary>
    public static readonly string[] HenchRarityColorCode = new string[6] { "000000", "FFFFFF", "00FF40", "0040FF", "FF00FF", "FF8000" };
    /// <summary>
    /// Six entries, again matching the count of HenchRarity values, with each component written as
    /// a byte value divided by 255 so it falls in Unity's 0 to 1 range.
    /// </summary>
    public static readonly Color[] HenchRarityColor = new Color[6]
    { 
        new Color(1, 1, 1, 1),
        new Color(158/255f, 145/255f, 156/255f, 1),
        new Color(0/255f, 197/255f, 51/255f, 1),
        new Color(0/255f, 97/255f, 186/255f, 1),
        new Color(182/255f, 0/255f, 145/255f, 1),
        new Color(235/255f, 154/255f, 0/255f, 1)
    };



    //===========================================================
    //	Enums
    //===========================================================

    public enum HenchRace
    {
        INVALID = 0,
        DRAGON = 1,
        DEVIL = 2,
        NATURE = 3,
        AQUA = 4,
        ELEMENTAL = 5,
        MACHINE = 6,
        ALL = 7,
    }

    public enum HenchRarity
    {
        INVALID = 0,
        COMMON = 1,
        UNCOMMON = 2,
        RARE = 3,
        EPIC = 4,
        LEGENDARY = 5,
    }

    /// <summary>
    /// Orders the races for the advantage cycle. Its names must match HenchRace's because the
    /// advantage helpers convert between the two enums by name, but its numbering differs: AQUA is
    /// 6 here and 4 in HenchRace, and ELEMENTAL is 4 here and 5 there.
    /// </summary>
    public enum WeakStrongType
    {
        INVALID = 0,
        DRAGON = 1,
        DEVIL = 2,
        NATURE = 3,
        ELEMENTAL = 4,
        MACHINE = 5,
        AQUA = 6,
        ALL = 7,
    }



    //===========================================================
    //	Fields
    //===========================================================

    public string Name;
    public int StartLevel;
    public int MaxLevel;

    public HenchRace Race;
    public HenchRarity Rarity;

    public int HP;
    public int Attack;
    public int Speed;
    public int Special;

    public string[] Skill;

    public BOMB BombKind;
    public BOMB_LEVEL BombLevel;
    public int BombCondition;
    public string BombNameID;
    public string BombDescriptionID;





    //===========================================================
    //	Constructors
    //===========================================================

    public HenchData()
    {
        this.ID = this.Name = string.Empty;
        StartLevel = MaxLevel = 0;

        Race = HenchRace.INVALID;
        Rarity = HenchRarity.INVALID;

        HP = Attack = Speed = Special = 0;

        // Three skill slots, each an empty string until LoadData fills it; ToString reads slots 0
        // to 2 directly.
        Skill = new string[3];
        for (int skillIndex = 0; skillIndex < 3; skillIndex++)
        {
            this.Skill[skillIndex] = string.Empty;
        }

        BombKind = BOMB.NORMAL;
        BombLevel = BOMB_LEVEL.INVALID;
        BombCondition = 0;

		BombNameID = BombDescriptionID;
    }



    //===========================================================
    //	Methods
    //===========================================================

    public static SkillData.RuneType HenchRaceToRuneType(HenchRace henchRace)
    {
        // Converts by member name, so SkillData.RuneType needs a member spelled exactly like the
        // race; otherwise Enum.Parse throws ArgumentException.
        return (SkillData.RuneType)Enum.Parse(typeof(SkillData.RuneType), henchRace.ToString());
    }

    public static HenchRace GetAdvantageousType(HenchRace henchRace)
    {
        // Goes through WeakStrongType by name so that the cycle follows WeakStrongType's numbering
        // rather than HenchRace's.
        WeakStrongType weakStrongType = (WeakStrongType)Enum.Parse(typeof(WeakStrongType), henchRace.ToString());

        // Steps to the next type and wraps past AQUA (6) back to DRAGON. For example, NATURE 3
        // becomes ELEMENTAL 4, and AQUA 6 becomes 7 and then DRAGON; INVALID becomes 1, DRAGON,
        // and ALL wraps to DRAGON as well.
        weakStrongType++;
        weakStrongType = ((int)weakStrongType > 6) ? WeakStrongType.DRAGON : weakStrongType;

        return (HenchRace)Enum.Parse(typeof(HenchRace), weakStrongType.ToString());
    }

    public static HenchRace GetDisadvantageousType(HenchRace henchRace)
    {
        WeakStrongType weakStrongType = (WeakStrongType)Enum.Parse(typeof(WeakStrongType), henchRace.ToString());

        // Reverse of the advantage step. DRAGON 1 becomes 0 and wraps to AQUA, and MACHINE 5
        // becomes ELEMENTAL 4; INVALID drops to -1 and ALL drops to 6, so both end up on AQUA.
        weakStrongType--;
        weakStrongType = ((int)weakStrongType < 1) ? WeakStrongType.AQUA : weakStrongType;

        return (HenchRace)Enum.Parse(typeof(HenchRace), weakStrongType.ToString());
    }

    public string GetThumbnailID()
    {
        // Builds the asset key from the ID; for example, ID "h01" gives "icon_h01".
        return "icon_" + this.ID;
    }

    /// <summary>
    /// Writes this template's values into the given userData and returns that same object, with the
    /// hench's level starting at StartLevel.
    /// </summary>
    public HenchUserData Copy(HenchUserData userData)
    {
        userData.HenchID = this.ID;
        userData.Name = this.Name;
        userData.Level = this.StartLevel;
        userData.MaxLevel = this.MaxLevel;

        userData.Race = this.Race;
        userData.Rarity = this.Rarity;

        userData.HP = this.HP;
        userData.Attack = this.Attack;
        userData.Speed = this.Speed;
        userData.Special = this.Special;

        // Each skill ID becomes a SkillData looked up in SkillDataTable.Singleton; an empty slot
        // skips the lookup and stays null.
        userData.Skill = new SkillData[this.Skill.Length];
        for (int skillIndex = 0; skillIndex < 3; skillIndex++)
        {
            userData.Skill[skillIndex] = null;
            if (String.IsNullOrEmpty(this.Skill[skillIndex])) continue;

            userData.Skill[skillIndex] = SkillDataTable.Singleton.Find(this.Skill[skillIndex]);
        }

        userData.BombKind = this.BombKind;
        userData.BombLevel = this.BombLevel;
        userData.BombCondition = this.BombCondition;
		userData.BombNameID = this.BombNameID;
		userData.BombDescriptionID = this.BombDescriptionID;

        return userData;
    }

    public override string ToString()
    {
        // Builds a multi-line debug dump; the bomb name and description IDs are not included.
        string retVal = this.GetType() + "////////////";
        retVal += "\nID:" + this.ID + " Name:" + this.Name + " StartLevel:" + this.StartLevel + " MaxLevel:" + this.MaxLevel;
        retVal += "\nRace:" + this.Race + " Rarity::" + this.Rarity;
        retVal += "\nHP:" + this.HP + " Attack:" + this.Attack + " Speed:" + this.Speed + " Special:" + this.Special;
        retVal += "\nSkillID1:" + this.Skill[0] + " SkillID2:" + this.Skill[1] + " SkillID3:" + this.Skill[2];
        retVal += "\nBombKind:" + this.BombKind + " BombLevel:" + this.BombLevel + "BombCondition:" + this.BombCondition;
        return retVal;
    }
}
