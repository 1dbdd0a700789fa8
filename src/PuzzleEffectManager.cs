/*
 * Loads effect assets from Resources and hands them out by game enum values. Start registers the
 * first instance as the static Singleton and runs Init. Init takes the name of each non-null entry
 * in the five effect lists and loads "Effects/" + that name into one dictionary keyed by path.
 * Each getter rebuilds such a key from an enum value and returns the cached object, or null when
 * that key was never loaded. The ToString variants build the same name without the "Effects/"
 * prefix and skip the cache. The static helpers build sprite names from bomb data or rune types.
 * OnDestroy clears the static reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleEffectManager : MonoBehaviour
{
    /// <summary>
    /// Set false at the start of Init and true only after every list has been processed, so callers
    /// can wait on it before asking for effects.
    /// </summary>
    public bool IsInitialize = false;
    public enum ABOUTBOMBEFFECT { combo, bonus, chainPiece01, rockPiece01 }

    /// <summary>
    /// Keys are full Resources paths such as "Effects/rune_basic_aq". The bolt, explosion, bomb and
    /// skill lists store the loaded asset via "as GameObject", so an asset of another type is
    /// cached as null under its key.
    /// </summary>
    Dictionary<string, Object> myData;
	/// <summary>
	/// Entries in these lists serve only for their names. The object actually handed out is the one
	/// loaded again from Resources at "Effects/" + name, so each entry must share its name with an
	/// asset in that folder.
	/// </summary>
	public List<Object> RuneEffectList;
	public List<Object> BoltEffectList;
	public List<Object> ExplosionEffectList;
	public List<Object> AboutBombEffectList;
    public List<Material> HenchShadowList;

    public List<Object> SkillRuneEffectList;

    /// <summary>
    /// Static, so it is shared by every instance; only the first instance to run Start fills it.
    /// </summary>
    static PuzzleEffectManager mySingleton = null;

    // Use this for initialization
    public void Start()
    {
        // A later instance keeps the existing Singleton but still runs Init and fills its own
        // dictionary.
        if (mySingleton == null)
        {
            mySingleton = this;
        }

        Init();
    }

    public void OnDestroy()
    {
        mySingleton = null;
    }

    public static PuzzleEffectManager Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    public void Init()
    {
        IsInitialize = false;
        // The dictionary is reused across Init calls. Because of the ContainsKey checks below, a
        // re-run loads only new names, and a name appearing in several lists is loaded once, by
        // the first list that holds it.
        if (myData == null)
        {
            myData = new Dictionary<string, Object>();
        }

        // Null list slots are skipped, so gaps left in the inspector are harmless.
        for (int ii = 0; ii < RuneEffectList.Count; ++ii)
        {
            if (RuneEffectList[ii] == null)
            {
                continue;
            }
            string _path = "Effects/" + RuneEffectList[ii].name;
            if (!myData.ContainsKey(_path))
            {
                myData[_path] = Resources.Load(_path);
            }

        }

        for (int ii = 0; ii < BoltEffectList.Count; ++ii)
        {
            if (BoltEffectList[ii] == null)
            {
                continue;
            }
            string _path = "Effects/" + BoltEffectList[ii].name;
            if (!myData.ContainsKey(_path))
            {
                myData[_path] = Resources.Load(_path) as GameObject;
            }

        }


        for (int ii = 0; ii < ExplosionEffectList.Count; ++ii)
        {
            if (ExplosionEffectList[ii] == null)
            {
                continue;
            }

            string _path = "Effects/" + ExplosionEffectList[ii].name;
            if (!myData.ContainsKey(_path))
            {
                myData[_path] = Resources.Load(_path) as GameObject;
            }

        }

        for (int ii = 0; ii < AboutBombEffectList.Count; ++ii)
        {
            if (AboutBombEffectList[ii] == null)
            {
                continue;
            }

            string _path = "Effects/" + AboutBombEffectList[ii].name;
            if (!myData.ContainsKey(_path))
            {
                myData[_path] = Resources.Load(_path) as GameObject;
            }
        }

        for (int ii = 0; ii < SkillRuneEffectList.Count; ++ii)
        {
            if (SkillRuneEffectList[ii] == null)
            {
                continue;
            }
            string _path = "Effects/" + SkillRuneEffectList[ii].name;
            if (!myData.ContainsKey(_path))
            {
                myData[_path] = Resources.Load(_path) as GameObject;
            }
        }

        IsInitialize = true;
    }

    public Object getRuneSkillEffectResource(BaseSkill.SKILLRUNEEFFECT type) {
        // The key is the lowercased enum name, so the skill rune list must hold an asset named
        // skill_rune_ followed by that name for a hit.
        string path = "Effects/skill_rune_" + type.ToString().ToLower();
        if (myData.ContainsKey(path))
        {
            return myData[path];
        }

        return null;
    }


    /// <summary>
    /// Six rune types use two-letter codes; others use their lowercased enum name, so INVALID looks
    /// up "Effects/rune_basic_invalid".
    /// </summary>
    public Object getRuneEffectResource(SkillData.RuneType _type = SkillData.RuneType.INVALID) {
        string _runName = null;
        if (_type == SkillData.RuneType.DRAGON)
        {
            _runName = "dr";
        }
        else if (_type == SkillData.RuneType.AQUA)
        {
            _runName = "aq";
        }
        else if (_type == SkillData.RuneType.DEVIL)
        {
            _runName = "dv";
        }
        else if(_type == SkillData.RuneType.NATURE)
        {
            _runName = "na";
        }
        else if (_type == SkillData.RuneType.MACHINE)
        {
            _runName = "ma";
        }
        else if (_type == SkillData.RuneType.ELEMENTAL)
        {
            _runName = "el";
        }
        else
        {
            _runName = _type.ToString().ToLower();
        }


       // For example, AQUA gives "Effects/rune_basic_aq". Uncached keys return null.
       string _path = "Effects/rune_basic_" +  _runName;
        if (myData.ContainsKey(_path))
        {
            return myData[_path];
        }

        return null;
    }

    /// <summary>
    /// Uses the same short-code mapping as getRuneEffectResource but returns a bare name whether or
    /// not it is cached; for example DEVIL gives "rune_basic_dv".
    /// </summary>
    public string getRuneEffectResourceToString(SkillData.RuneType _type = SkillData.RuneType.INVALID)
    {
        string _runName = null;
        if (_type == SkillData.RuneType.DRAGON)
        {
            _runName = "dr";
        }
        else if (_type == SkillData.RuneType.AQUA)
        {
            _runName = "aq";
        }
        else if (_type == SkillData.RuneType.DEVIL)
        {
            _runName = "dv";
        }
        else if (_type == SkillData.RuneType.NATURE)
        {
            _runName = "na";
        }
        else if (_type == SkillData.RuneType.MACHINE)
        {
            _runName = "ma";
        }
        else if (_type == SkillData.RuneType.ELEMENTAL)
        {
            _runName = "el";
        }
        else
        {
            _runName = _type.ToString().ToLower();
        }


        string _path = "rune_basic_" + _runName;

        return _path;
    }

    public Object getRuneBoltResource(SkillData.RuneType _type = SkillData.RuneType.INVALID ) {
        // INVALID returns null before any lookup, unlike getRuneEffectResource, which looks up
        // "rune_basic_invalid".
        if (_type == SkillData.RuneType.INVALID)
            return null;

        // The enum name keeps its original case and has no short code, so AQUA looks up
        // "Effects/rune_bolt_AQUA".
        string _path = "Effects/rune_bolt_" +  _type.ToString();
        if (myData.ContainsKey(_path))
        {
            return myData[_path];
        }

        return null;
    }

    public string getRuneBoltResourceToString(SkillData.RuneType _type = SkillData.RuneType.INVALID)
    {
        if (_type == SkillData.RuneType.INVALID)
            return null;

        // Like the method above but with no cache check and no prefix; MACHINE gives
        // "rune_bolt_MACHINE".
        string _path = "rune_bolt_" + _type.ToString();

        return _path;
    }


    public Object getAboutBombResource(ABOUTBOMBEFFECT effect)
    {

        // Enum names are used as written, so chainPiece01 looks up "Effects/effect_chainPiece01".
        string _path = "Effects/effect_" + effect.ToString( );
        if (myData.ContainsKey(_path))
        {
            return myData[_path];
        }

        return null;
    }


    public Object getCoinExplosionResource() {
        // Fixed key; it resolves only if one of the lists holds an asset named
        // bomb_explosion_coin.
        string _path = "Effects/bomb_explosion_coin";
        if (myData.ContainsKey(_path))
        {
            return myData[_path];
        }

        return null;
    }

    public Object getExplosionResource( BOMB _type = BOMB.INVALID ) {
        if (_type == BOMB.INVALID)
            return null;

        // The BOMB name is lowercased and appended after "bomb_explosion_", and INVALID is
        // rejected before any lookup.
        string _path = "Effects/bomb_explosion_" +  _type.ToString().ToLower();
        if (myData.ContainsKey(_path))
        {
            return myData[_path];
        }

        return null;
    }


    public Object getAfterExplosionResource(BOMB _type = BOMB.INVALID)
    {
        if (_type == BOMB.INVALID)
            return null;

        // The lowercased BOMB name follows "bomb_after" directly, with no separator between them.
        string _path = "Effects/bomb_after" + _type.ToString().ToLower();
        if (myData.ContainsKey(_path))
        {
            return myData[_path];
        }

        return null;
    }


    public static string getBombSpriteName(BombData _bombData)
    {
        // A null argument gives an empty name rather than throwing.
        if (_bombData == null)
            return string.Empty;

        // Kind and level are both rendered with ToString and lowercased, giving
        // "bomb_<kind>_<level>".
        string _path = "bomb_" + _bombData.BombKind.ToString().ToLower() + "_" + _bombData.BombLevel.ToString().ToLower();
        return _path;    
    }

    public static string getRuneSpriteName(SkillData.RuneType _type)
    {
        // INVALID yields an empty string rather than "icon_invalid".
        if (_type == SkillData.RuneType.INVALID)
            return string.Empty;

        // Unlike the effect paths, rune types get no short codes here; AQUA gives "icon_aqua".
        string _path = "icon_" + _type.ToString().ToLower();
        return _path;    
    }

}
