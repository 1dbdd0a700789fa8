/*
 * A warp bomb that, before it is deleted, converts the most common plain rune types on the board
 * into the current side's type, then removes every eligible rune of that type. SwapPop picks the
 * target type from the turn or the game mode, counts runes per type, and takes the top one or two
 * by bomb level. It calls ChangeRuneType for each, waits delayPop seconds and runs DeleteRune.
 * DeleteRune clears the slots, marks the warp complete and asks the puzzle manager to move items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WarpBomb : SpecialBomb {

    private PuzzleManager puzzleManager;
    private float delayPop;

	// Use this for initialization
	public override void Start () {
		base.Start();
        bomb.BombType = BOMB.WARP;
        rune.BombType = BOMB.WARP;
        puzzleManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
        delayPop = 0.8f;

        // SwapPop is subscribed to the bomb's before-delete coroutine event.
        bomb.EventDelegateBeforeDeleteByCoroutine += SwapPop;
        bomb.setBombData(bomb.BombType, bomb.levelOfBomb);
        bomb.SetIcon();
	}

    public override void OnDestroy()
    {
        bomb.EventDelegateBeforeDeleteByCoroutine -= SwapPop;
    }
	
    // 어떤폭발파워, 몇개 바꿀건지
    private IEnumerator SwapPop()
    {
        bomb.IsBeforePlay = true;
        SkillData.RuneType leaderType = SkillData.RuneType.INVALID;
        if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.PUZZLEGAME)
        {
            leaderType = TurnManager.Singleton.Turn == CurTurn.Player ? TurnManager.Singleton.Hench_player.HenchType : TurnManager.Singleton.Hench_enemy.HenchType; //자기턴이면 나의 루펜스킬데이터, 아니면 적
        }
        else if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.MIXGAME)
        {
            leaderType = puzzleManager.GetComponent<MixGame>().mBombData.RuneType;
        }
        else if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.EVOLVEGAME)
        {
            leaderType = puzzleManager.GetComponent<EvolveGame>().mBombData.RuneType;
        }

        SkillData.RuneType[] manyRune = null;
        // Level 2 converts one rune type and level 3 converts two; other levels leave manyRune
        // null.
        if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL2)
        {
            manyRune = new SkillData.RuneType[1];
        }
        else if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL3)
        {
            manyRune = new SkillData.RuneType[2];
        }
        List<PuzzleManager.RuneInfo>[] runeList = puzzleManager.GetRuneListArray();
        Dictionary<SkillData.RuneType, int> runeCount = new Dictionary<SkillData.RuneType, int>() {
                {SkillData.RuneType.INVALID + 1, 0},
                {SkillData.RuneType.AQUA, 0},
                {SkillData.RuneType.DEVIL, 0},
                {SkillData.RuneType.NATURE, 0},
                {SkillData.RuneType.MACHINE, 0},
                {SkillData.RuneType.ELEMENTAL, 0}
            };
        
        for(int j = 0; j < runeList.Length; j++)
        {
            for(int i = 0; i < runeList[j].Count; i++)
            {
                // Only plain runes that are not event runes are counted, each under its own
                // numeric type.
                for (SkillData.RuneType tp = SkillData.RuneType.INVALID + 1; tp < SkillData.RuneType.MAX; tp++)
                {
                    if (runeList[j][i] == null) continue;
                    if (runeList[j][i].RuneComp.mRuneType == SkillData.RuneType.EVENT) continue;
                    if (runeList[j][i].RuneComp.kindType == Rune.KINDTYPE.BOMB) continue;
                    if (runeList[j][i].RuneComp.kindType != Rune.KINDTYPE.RUNE) continue;
                    if (runeList[j][i].RuneComp.Type != (int)tp) continue;

                    runeCount[tp]++;
                }
            }
        }

        // Sorted by descending count; OrderBy is stable, so ties keep the dictionary's enumeration
        // order. Example: AQUA 5, DEVIL 7 and NATURE 3 at level 3 pick DEVIL, then AQUA.
        IOrderedEnumerable<KeyValuePair<SkillData.RuneType, int>> countList = from pair in runeCount
                                                                              orderby -pair.Value
                                                                              select pair;

        int num = 0;

        foreach(KeyValuePair<SkillData.RuneType, int> pair in countList)
        {
            if(num < manyRune.Length)
                manyRune[num] = pair.Key;
            else break;
            num++;
        }

        for(int i = 0; i < manyRune.Length; i++)
        {
            ChangeRuneType((int)manyRune[i], (int)leaderType);
        }

        // DeleteRune starts only after delayPop seconds, which Start sets to 0.8.
        yield return new WaitForSeconds(delayPop);
        yield return StartCoroutine(DeleteRune((int)leaderType));
    }

    public IEnumerator DeleteRune(int _rune)
    {
        int count = 0;


        for (int i = 0; i < puzzleManager.GetRuneListArray().Length; i++)
        {
            // Rows are walked from index 5 down to 0 in each column, a fixed six rows.
            for (int j = 5; j >= 0; --j)
            {
                if (puzzleManager.GetRuneInfo(i, j) == null) continue;
                if (puzzleManager.GetRuneInfo(i, j).RuneComp.kindType != Rune.KINDTYPE.RUNE) continue;

                
                if (puzzleManager.GetRuneInfo(i, j).RuneComp.Type == _rune)
                {

                    // A rune is spared when it is already in hitObj, sits in the bomb's column
                    // with a smaller PosY than the bomb, or is already marked as exploded by a
                    // bomb.
                    bool isHit = false;
                    if (puzzleManager.hitObj.Count != 0)
                    {
                        for (int n = 0; n < puzzleManager.hitObj.Count; n++)
                        {
                            if (puzzleManager.hitObj[n].Rune == puzzleManager.GetRuneInfo(i, j).Rune) isHit = true;
                        }
                    }
                    // 폭탄발동할 곳 기준으로 위에는 타지 않음.
                    if (rune.PosX == puzzleManager.GetRuneInfo(i, j).RuneComp.PosX && rune.PosY > puzzleManager.GetRuneInfo(i, j).RuneComp.PosY) isHit = true;
                    if (puzzleManager.GetRuneInfo(i, j).RuneComp.ExplosionByBomb)
                        isHit = true;

                    if (!isHit)
                    {
                        // Each removed rune is tallied by type in slot type-1, and its column's
                        // refill count rises by one before the slot is emptied.
                        puzzleManager.increaseRune[puzzleManager.GetRuneInfo(i, j).RuneComp.Type - 1]++;
                        StartCoroutine(puzzleManager.GetRuneInfo(i, j).RuneComp.DeleteRune(0, false, false, false, true));
                        puzzleManager.LineCreateRuneNum[i]++;
                        puzzleManager.SetRuneInfo(i, j, null);

                        count++;
                    }
                }
            }
        }

        // Once every deletion has been started, the warp is flagged complete and the puzzle
        // manager is asked to move items.
        bomb.IsCompeleteWarp = true;
        puzzleManager.MoveItem();
        yield return null;
    }

    /// <summary>
    /// Collects every rune of type before, except bombs, wild and event runes, runes in the bomb's
    /// column with a smaller PosY, and runes already exploded by a bomb. It then changes the first
    /// Count/ratio of them to after. Example: 7 matches with ratio 2 change 3 runes but return 7.
    /// </summary>
    public int ChangeRuneType(int before, int after, int ratio = 1)
	{
		List<PuzzleManager.RuneInfo> tempList = new List<PuzzleManager.RuneInfo>();

		for(int i = 0; i < puzzleManager.GetRuneListArray().Length; i++)
		{
			for(int j = puzzleManager.GetRuneList(i).Count - 1; j >= 0; --j)
			{
				if(puzzleManager.GetRuneInfo(i, j) == null) continue;
				if(puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.BOMB 
                   || puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.WILDRUNE
                   || puzzleManager.GetRuneInfo(i, j).RuneComp.mRuneType == SkillData.RuneType.EVENT)
                    continue;

				if(puzzleManager.GetRuneInfo(i, j).RuneComp.Type == before)
				{
					// 폭탄발동할 곳 기준으로 위에는 타지 않음.
					if(rune.PosX == puzzleManager.GetRuneInfo(i, j).RuneComp.PosX && rune.PosY > puzzleManager.GetRuneInfo(i, j).RuneComp.PosY) continue;
					if(puzzleManager.GetRuneInfo(i, j).RuneComp.ExplosionByBomb)
						continue;
					tempList.Add(puzzleManager.GetRuneInfo(i, j));
				}

			}
		}

		for(int i = 0; i < tempList.Count / ratio; i++)
		{
			tempList[i].RuneComp.PlayEffect(false, false, false, true);
			tempList[i].RuneComp.SetType(after);
		}

		return tempList.Count;
	}
}
