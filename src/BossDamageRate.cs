/*
 * Stores a boss's damage weaknesses and scales incoming damage by them. setBossRateType chooses
 * which of rune, skill and bomb damage get scaled. AddruneRateType records a factor for each rune
 * type. RuneDamage, SkillDamage and BombDamage then apply those factors, and return the damage
 * unchanged for any category left off. setBossRateInfoImage reads the same flags to pick icon
 * names for the BossIcon held by TurnManager, so it has to run after setBossRateType. The boss
 * scripts add this component in Init and call these methods in that order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// If the object has no Hench, Unity adds one when this component is added.
/// </summary>
[RequireComponent(typeof(Hench))]
public class BossDamageRate : MonoBehaviour
{
    public enum BOSSDAMAGERATE
    {
        NOTHING = 0,
        RATERUNE = 1,
        RATESKILL = 2,
        RATEBOMB = 3,
    }

    public class BossRuneRate
    {
        public SkillData.RuneType runeType;
        public float damageFactor = 1.0f;

        public BossRuneRate(SkillData.RuneType _runeType, float _damageFactor)
        {
            runeType = _runeType;
            damageFactor = _damageFactor;
        }
    }

    /// <summary>
    /// All three flags start false, so every damage method returns its input unchanged until
    /// setBossRateType runs.
    /// </summary>
    private bool isRuneRate = false;
    private bool isSkillRate = false;
    private bool isBombRate = false;
	
    public List<BossRuneRate> runeRateType = null;
	public float skillDamageFactor = 1.0f;
	public float bombDamageFactor = 1.0f;
    public BossIcon bossIcon = null;

    public List<string> weaknessInfoList = null;
    void Start()
    {
        // The boss scripts fill the list during Init, right after AddComponent and before Start
        // runs, so an existing list is kept here.
        if (runeRateType == null)
            runeRateType = new List<BossRuneRate>();
    }

	// 보스의 강약점 타입 설정
    public void setBossRateType(bool _isRuneRate = false, bool _isSkillRate = false, bool _isBombRate = false)
    {
        isRuneRate = _isRuneRate;
        isSkillRate = _isSkillRate;
        isBombRate = _isBombRate;
    }

    // 룬의 강약점 설정
    public void AddruneRateType(SkillData.RuneType _runeType, float _damageFactor)
    {
        // The list is created here as well because configuration happens before Start has had a
        // chance to create it.
        if (runeRateType == null)
            runeRateType = new List<BossRuneRate>();

        if(runeRateType != null)
            runeRateType.Add(new BossRuneRate(_runeType, _damageFactor));
    }
	
    // UI에서 이미지 셋
    public void setBossRateInfoImage()
    {
        if (weaknessInfoList == null)
            weaknessInfoList = new List<string>();

        // Icons are added in the order bomb, skill, rune, and BossIcon fills its slots in the same
        // order: flags (true, false, true) put the bomb icon in slot 1 and the rune icon in slot
        // 2.
        if (isBombRate)
            weaknessInfoList.Add("icon_bombWeak");
        
        if (isSkillRate)
            weaknessInfoList.Add("icon_skillWeak");

        if (isRuneRate)
            weaknessInfoList.Add("icon_runeWeak");

        if (TurnManager.Singleton != null)
            bossIcon = TurnManager.Singleton.bossIcon;

        for(int i=0; i<weaknessInfoList.Count; i++)
            bossIcon.setWeakness (weaknessInfoList[i]);
    }

    public float RuneDamage(SkillData.RuneType _rune, int _runeDamage)
    {
        if (isRuneRate)
        {
            // The first entry for the rune wins, and rune types with no entry deal their normal
            // damage: with AQUA at 2.0, 30 AQUA damage returns 60.
            for (int i = 0; i < runeRateType.Count; i++)
            {
                if (runeRateType[i].runeType == _rune)
                    return _runeDamage * runeRateType[i].damageFactor;
            }
        }
        return _runeDamage;
    }

    /// <summary>
    /// Takes whole-number damage and returns it as a float, scaled only while the bomb flag is on:
    /// 40 at factor 0.5 gives 20.
    /// </summary>
    public float BombDamage(int _damage)
    {
        if (isBombRate)
            return _damage * bombDamageFactor;
        else
            return _damage;
    }

    public float SkillDamage(int _damage)
    {
        if (isSkillRate)
            return _damage * skillDamageFactor;
        else
            return _damage;
    }
}
