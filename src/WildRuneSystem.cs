/*
 * Keeps up to maxWildCount wild runes on the inner 4 by 4 cells of the board. Start plugs its
 * handlers into the PuzzleManager's init, mouse and event-rune delegates. Init sets the cap; until
 * it is called the cap is 0 and no wild runes are made. Each fill rebuilds the list of free inner
 * cells, reverts tracked wild runes that now sit on the outer ring, and adds new ones at tutorial
 * or random cells until the cap or the free cells run out.
 */
using UnityEngine;
using System.Collections.Generic;

public class WildRuneSystem : MonoBehaviour {

	#region Global Data Structure
	private int curWildCount;
	private int maxWildCount;
	public PuzzleManager puzzleManager;
	private List<PuzzleManager.RuneInfo> CreatedWildRune;
	//Count 이전에 생성된 위치를 제거하기 위해서 생성된 위치의 rune 을 List 의 RuneInfo로 보관
	private List<Vector2> AvailableRuneList;
	#endregion
	#region Initialization
	void Start()
	{
		puzzleManager = gameObject.GetComponent<PuzzleManager>();
		// These are plain assignments, so any handler already on these PuzzleManager delegates is
		// replaced.
		puzzleManager.OnInitEventDelegate = SetInit;
		puzzleManager.OnMouseDownEventDelegate = ShowWildRune;
		puzzleManager.OnMouseUpEventDelegate = ShowWildRune;
		puzzleManager.OnCreateEventRune = CreatedWild;
	}

	public void DecCountRuneNum(Rune.PERMISSION wildPermission, PuzzleManager.RuneInfo rune)
	{
		// Only BOTH wild runes are tracked. When the entry is not found, all copies of it and all
		// null entries are purged, and the count still drops by one.
		if(wildPermission == Rune.PERMISSION.BOTH && curWildCount > 0)
		{
			if(CreatedWildRune.Remove(rune))
			{
				curWildCount--;
			}
			else
			{
				CreatedWildRune.RemoveAll(Child => Child == rune || Child == null);
				curWildCount--;
			}
		}
	}

	public void Init(int _maxWildRuneCount = 1)
	{
		maxWildCount = _maxWildRuneCount;
		CreatedWildRune = new List<PuzzleManager.RuneInfo>();
		AvailableRuneList = new List<Vector2>();
	}

	void SetInit()
	{
		curWildCount = 0;
		if(null == CreatedWildRune) CreatedWildRune = new List<PuzzleManager.RuneInfo>();
		CreatedWildRune.Clear();
		if(null == AvailableRuneList) AvailableRuneList = new List<Vector2>();
		AvailableRuneList.Clear();

		CreatedWild();
	}
	#endregion

	#region Create Wild
	void CreatedWild()
    {
		SearchAvailableSpaceForMakeWildRune();
		if(null != TurnManager.Singleton && TurnManager.Singleton.IsTutorial)
		{
			if(TurnManager.Singleton.tutorialUtility.IsWildRuneSetting)
				SetWildRune(Rune.PERMISSION.BOTH, true);
			else if(!TurnManager.Singleton.tutorialUtility.DontMakeWildRune)
				SetWildRune(Rune.PERMISSION.BOTH);
		}
		else
		{
			SetWildRune(Rune.PERMISSION.BOTH);
		}
	}
	#endregion

	#region Set Wild
	void SetWildRune(Rune.PERMISSION wildPermission, bool isTutorial = false)
	{
		// Walks backwards so removals do not shift entries still to be visited. A tracked rune
		// whose PosX or PosY is 0 or at least 5 is reverted to a plain rune and stops counting.
		for(int i = CreatedWildRune.Count - 1; i >= 0; i--)
		{
			if(CreatedWildRune[i].RuneComp.PosX <= 0 || CreatedWildRune[i].RuneComp.PosX >= 5
			   || CreatedWildRune[i].RuneComp.PosY <= 0 || CreatedWildRune[i].RuneComp.PosY >= 5)
			{
				PuzzleManager.RuneInfo runeInfo = CreatedWildRune[i];
				if(null != runeInfo && null != runeInfo.Rune)
				{
					Wild tempWild = runeInfo.Rune.GetComponent<Wild>();
					if(null != tempWild)
					{
						tempWild.SetWild();
						Destroy(tempWild);
						runeInfo.RuneComp.kindType = Rune.KINDTYPE.RUNE;
						// A reverted rune flashes only when its type matches the player hench
						// type.
						if(TurnManager.Singleton != null && runeInfo.RuneComp.Type == (int)TurnManager.Singleton.Hench_player.HenchType)
						{
							runeInfo.RuneComp.IsFlash = true;
							runeInfo.RuneComp.GlowEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "rune_flash";
						}
						else
							runeInfo.RuneComp.IsFlash = false;
					}
				}

				if(wildPermission == Rune.PERMISSION.BOTH && curWildCount > 0)
				{
					if(CreatedWildRune.Remove(runeInfo))
					{
						curWildCount--;
					}
					else
					{
						CreatedWildRune.RemoveAll(Child => Child == runeInfo || Child == null);
						curWildCount--;
					}
				}
			}
		}

		int tempCurrCount = 0;
		tempCurrCount = curWildCount;
		// Example: a cap of 3, 0 current and 2 free cells give a start of 1, so only 2 wild runes
		// are made and GetRandomPos is never called on an empty list.
		if(maxWildCount - tempCurrCount > AvailableRuneList.Count)
			tempCurrCount = maxWildCount - AvailableRuneList.Count;

		for(int i = tempCurrCount; i < maxWildCount; i++)
		{
			int tempPosX, tempPosY;

			if(isTutorial)
			{
				Vector2 tutoRunePos = TurnManager.Singleton.tutorialUtility.GetWildRunePos();
				tempPosX = (int)tutoRunePos.x;
				tempPosY = (int)tutoRunePos.y;
			}
			else
			{
				Vector2 randRunePos = GetRandomPos();
				tempPosX = (int)randRunePos.x;
				tempPosY = (int)randRunePos.y;
			}

			PuzzleManager.RuneInfo runeInfo = puzzleManager.GetRuneInfo(tempPosX,tempPosY);
			runeInfo.Rune.AddComponent<Wild>().SetWild(wildPermission);
				
			// The count never passes maxWildCount, and only BOTH wild runes are recorded.
			if(wildPermission == Rune.PERMISSION.BOTH && curWildCount < maxWildCount)
			{
				CreatedWildRune.Add(runeInfo);
				curWildCount++;
			}
		}
	}

	void SearchAvailableSpaceForMakeWildRune()
    {
		AvailableRuneList.Clear();
        // Only cells 1 to 4 on both axes are candidates, skipping bombs, event runes, obstacle
        // runes and existing wild runes.
        for (int i = 1; i < 5; i++)
        {
            for (int j = 1; j < 5; j++)
            {
                if (puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.BOMB ||
                    puzzleManager.GetRuneInfo(i, j).RuneComp.mRuneType == SkillData.RuneType.EVENT ||
                    puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.OBSTACLERUNE ||
                    puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.WILDRUNE)
                    continue;
                AvailableRuneList.Add(new Vector2(i, j));
            }
        }
    }
	#endregion

	#region Get Available Pos
	Vector2 GetRandomPos()
	{
		// Reseeds Unity's random generator from the tick count on each call; the chosen cell is
		// removed, so one fill never reuses a cell.
		Random.seed = System.Environment.TickCount;

		int randRuneNum = Random.Range(0, AvailableRuneList.Count);
        Vector2 randomPos = new Vector2(AvailableRuneList[randRuneNum].x, AvailableRuneList[randRuneNum].y);
        AvailableRuneList.RemoveAt(randRuneNum);
		return randomPos;
	}
	#endregion

	#region Show & Hide Wild Rune
	void ShowWildRune()
	{
		// A HitRuneType of 10 leaves wild runes unchanged; a positive value shows each as that
		// rune type, and any other value turns them back to wild.
		if(puzzleManager.HitRuneType == 10)
			return;
		for(int i = 0; i < CreatedWildRune.Count; i++)
		{
			if(CreatedWildRune[i] == null || CreatedWildRune[i].Rune == null || CreatedWildRune[i].RuneComp == null)
				continue;
			if(puzzleManager.HitRuneType > 0)
			{
					CreatedWildRune[i].RuneComp.ChangeFromWildToRune(puzzleManager.HitRuneType);
			}
			else
			{
				CreatedWildRune[i].RuneComp.ChangeFromRuneToWild();
			}
		}
	}
	#endregion
}
