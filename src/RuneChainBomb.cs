/*
 * A chain bomb that, while any chain bomb is on the board, turns exploding runes of the current
 * side's type into further chain bombs. Start hooks SetExplosionList to the bomb system and, if a
 * chain is already running, hooks ChainRune to this bomb's after-search event. RChainBomb scans
 * the board, clears the shared explosion list and starts the chain. ChainRune spreads it to
 * matching runes in that list and hands on a decreasing chain count.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneChainBomb : SpecialBomb {

    private PuzzleManager puzzleManager;
	private BombSystem bombSystem;

	public override void Start()
	{
		base.Start();
		bomb.BombType = BOMB.RUNECHAIN;
		rune.BombType = BOMB.RUNECHAIN;
        puzzleManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
		bombSystem = GameObject.Find("PuzzleManager").GetComponent<BombSystem>();
		bombSystem.EventDelegateSetExplosionList += SetExplosionList;
		// ChainRune is subscribed here only when the bomb system already has a chain in progress;
		// otherwise RChainBomb attaches it later.
		if(bombSystem.isRuneChain)
		{
			bomb.EventDelegateAfterBombsSearch += ChainRune;
		}
		bomb.setBombData(bomb.BombType, bomb.levelOfBomb);

        // Levels 1 and 2 pass explicit icon data; every higher level uses the default SetIcon.
        if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL1)
            bomb.SetIcon(BOMB.RUNECHAIN, bomb.levelOfBomb, bomb.BombexplosionType);
        else if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL2)
            bomb.SetIcon(BOMB.RUNECHAIN, bomb.levelOfBomb, bomb.BombexplosionType);
        else
            bomb.SetIcon(); // level_3 4 5 6
	}

	public override void OnDestroy()
	{
		bombSystem.EventDelegateSetExplosionList -= SetExplosionList;
		bomb.EventDelegateAfterBombsSearch -= ChainRune;
	}

    void SetExplosionList()
	{
		RChainBomb();
	}

    void ChainRune()
	{
		// Count trace: a rune holding 1 passes 0 to the runes it converts, a rune holding 0 still
		// passes -1, and a rune holding -1 returns here without spreading.
		if(rune.nRuneChainCount < 0) return;

		rune.nRuneChainCount--;
		for(int i = 0; i < bombSystem.bombsExplosionList.Count; i++)
		{
			// The bomb's own rune is skipped. Every other listed rune whose type matches the
			// side's type becomes a chain bomb anchored at this rune's position: the player hench
			// type on turn 0, the enemy hench type otherwise, or the mix or evolve bomb data.
			if(bombSystem.bombsExplosionList[i].RuneComp == rune) continue;
			if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.PUZZLEGAME)
			{
				if((int)TurnManager.Singleton.Turn == 0)
				{
					if((int)TurnManager.Singleton.Hench_player.HenchType == bombSystem.bombsExplosionList[i].RuneComp.Type)
                    {
						bombSystem.bombsExplosionList[i].RuneComp.BombType = BOMB.RUNECHAIN;
						bombSystem.bombsExplosionList[i].RuneComp.AddComponentForChain(rune.PosX, rune.PosY);
						bombSystem.bombsExplosionList[i].RuneComp.nRuneChainCount = rune.nRuneChainCount;
					}
				}
				else
				{
					if((int)TurnManager.Singleton.Hench_enemy.HenchType == bombSystem.bombsExplosionList[i].RuneComp.Type)
                    {
						bombSystem.bombsExplosionList[i].RuneComp.BombType = BOMB.RUNECHAIN;
						bombSystem.bombsExplosionList[i].RuneComp.AddComponentForChain(rune.PosX, rune.PosY);
						bombSystem.bombsExplosionList[i].RuneComp.nRuneChainCount = rune.nRuneChainCount;
					}
				}

			}
			else if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.MIXGAME)
			{
				if((int)puzzleManager.GetComponent<MixGame>().mBombData.RuneType == bombSystem.bombsExplosionList[i].RuneComp.Type)
				{
					bombSystem.bombsExplosionList[i].RuneComp.BombType = BOMB.RUNECHAIN;
					bombSystem.bombsExplosionList[i].RuneComp.AddComponentForChain(rune.PosX, rune.PosY);
					bombSystem.bombsExplosionList[i].RuneComp.nRuneChainCount = rune.nRuneChainCount;
				}
			}
			else if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.EVOLVEGAME)
			{
				if((int)puzzleManager.GetComponent<EvolveGame>().mBombData.RuneType == bombSystem.bombsExplosionList[i].RuneComp.Type)
				{
					bombSystem.bombsExplosionList[i].RuneComp.BombType = BOMB.RUNECHAIN;
					bombSystem.bombsExplosionList[i].RuneComp.AddComponentForChain(rune.PosX, rune.PosY);
					bombSystem.bombsExplosionList[i].RuneComp.nRuneChainCount = rune.nRuneChainCount;
				}
			}
		}

	}

	void RChainBomb()
	{
		bool RuneChainBombOn = false;
		int result = 0;

		// 룬을 체인 폭발시키는 폭탄이 존재하는지 검사
		List<PuzzleManager.RuneInfo> Temp_list = puzzleManager.BombObjList;
 		// Any bomb rune in BombObjList whose Bomb is a RUNECHAIN turns the chain on; null entries
 		// and entries missing the object or Rune component are skipped.
 		for(int i = 0; i < Temp_list.Count; ++i)
		{
			if(Temp_list[i] == null) continue;
			if(Temp_list[i].Rune ==null || Temp_list[i].RuneComp == null) continue;

			if(Temp_list[i].RuneComp.kindType == Rune.KINDTYPE.BOMB &&
			   Temp_list[i].Rune.GetComponent<Bomb>().BombType == BOMB.RUNECHAIN
			   )
			{
				RuneChainBombOn = true;
			}
		}

		for(int i = 0; i < puzzleManager.GetRuneListArray().Length; ++i)
		{
			for(int j = 0; j < puzzleManager.GetRuneList(i).Count; ++j)
			{
				// Bombs, wild runes and event runes never count toward the tally.
				if(puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.BOMB ||
				   puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.WILDRUNE ||
				   (puzzleManager.GetRuneInfo(i, j).RuneComp.mRuneType == SkillData.RuneType.EVENT)
				   ) // 폭탄도 안터짐.
				{
					continue;
				}
					
				if(RuneChainBombOn)
				{
					if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.PUZZLEGAME)
					{
						if(TurnManager.Singleton != null)
						{
							if((int)TurnManager.Singleton.Turn == 0)
							{
								if((int)TurnManager.Singleton.Hench_player.HenchType == puzzleManager.GetRuneInfo(i, j).RuneComp.Type)
								   result += 1;
							}
							else
							{
								if((int)TurnManager.Singleton.Hench_enemy.HenchType == puzzleManager.GetRuneInfo(i, j).RuneComp.Type)
								   result += 1;
							}
						}
					}
					else if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.MIXGAME)
					{
						if(puzzleManager.GetRuneInfo(i, j).RuneComp.Type == (int)puzzleManager.GetComponent<MixGame>().mBombData.RuneType)
							result += 1;
					}
					else if(puzzleManager.CurGameKind == PuzzleManager.GAMEKIND.EVOLVEGAME)
					{
						if(puzzleManager.GetRuneInfo(i, j).RuneComp.Type == (int)puzzleManager.GetComponent<EvolveGame>().mBombData.RuneType)
							result += 1;
					}
				}
			}
		}
		// The shared explosion list is cleared on every call, whether or not a chain bomb was
		// found.
		bombSystem.bombsExplosionList.Clear();
		if(RuneChainBombOn)
		{
			bombSystem.isRuneChain = RuneChainBombOn;
			// Plain assignment makes ChainRune the only handler of this bomb's after-search event.
			bomb.EventDelegateAfterBombsSearch = ChainRune;
		}
	}

}
