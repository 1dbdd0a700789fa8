using System;

/// <summary>
/// One special skill: the rune it charges from, how many runes it costs, what it does and the effects
/// it plays. Filled from JSON by SkillDataTable.
/// </summary>
public class SkillData : DataObject
{
    //===========================================================
    //	Enums
    //===========================================================

    /// <summary>
    /// The six colour runes come first, 1 to 6, so a random colour is Range(1, 7) and INVALID + 1
    /// is the first colour. The colours carry the HenchRace names, since races and runes are
    /// converted into each other by name. Special and obstacle runes follow.
    /// </summary>
    public enum RuneType
    {
        INVALID = 0,

        DRAGON,
        AQUA,
        DEVIL,
        NATURE,
        MACHINE,
        ELEMENTAL,

        EVENT,
        COIN,
        DOUBLE_COIN,
        BLACK_COIN,

        RUNETYPE_BLOCK,
        RUNETYPE_CHAINED,
        RUNETYPE_TIMERBOMB,

        MAX,
    }

    public enum EffectType
    {
        PHYSICAL_DAMAGE,
        SPELL_DAMAGE,
        HEALING,
        BUFF,
        DEBUFF,
        STUN,
        UTILITY,
    }

    // A team charges at most four skills: two of the leader's, one of the assist's and one of the
    // rented hench's.
    public enum SkillCnt
    {
        MAX_SKILL_CNT = 4,
    }



    //===========================================================
    //	Constants
    //===========================================================

    /// <summary>
    /// Label colour codes indexed by (int)RuneType, one for every member up to MAX.
    /// </summary>
    public static readonly string[] RuneColorCode = new string[]
    {
        "[FFFFFF]",
        "[FF4040]", "[40A0FF]", "[C040FF]", "[40FF40]", "[C0C0C0]", "[FFFF40]",
        "[FFFFFF]", "[FFD700]", "[FFD700]", "[808080]",
        "[FFFFFF]", "[FFFFFF]", "[FFFFFF]",
        "[FFFFFF]",
    };



    //===========================================================
    //	Fields
    //===========================================================

    public string NameID;
    public string DescriptionID;
    public string IconName;

    public RuneType Rune;
    public int RuneCost;

    public EffectType Effect;
    public float Factor;
    // In turns; 0 means the skill acts once.
    public int Duration;

    public string StartEffect;
    public string TrailEffect;
    public string EndEffect;
    public string StartEffectSound;
    public string TrailEffectSound;
    public string EndEffectSound;



    //===========================================================
    //	Constructors
    //===========================================================

    public SkillData()
    {
        ID = NameID = DescriptionID = IconName = string.Empty;

        Rune = RuneType.INVALID;
        RuneCost = 0;

        Effect = EffectType.PHYSICAL_DAMAGE;
        Factor = 0f;
        Duration = 0;

        StartEffect = TrailEffect = EndEffect = string.Empty;
        StartEffectSound = TrailEffectSound = EndEffectSound = string.Empty;
    }



    //===========================================================
    //	Methods
    //===========================================================

    /// <summary>
    /// The inverse of HenchData.HenchRaceToRuneType, also by name, so only INVALID and the six
    /// colours convert.
    /// </summary>
    public static HenchData.HenchRace RuneTypeToHenchRace(RuneType runeType)
    {
        return (HenchData.HenchRace)Enum.Parse(typeof(HenchData.HenchRace), runeType.ToString());
    }

    // The skill icon is both the atlas and the sprite name.
    public string GetThumbnailID()
    {
        return IconName;
    }
}
