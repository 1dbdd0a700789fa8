/*
 * A stun bomb: once its bombs are found it sets TurnManager's IsOppSkip flag, and after its effect
 * it installs an empty coroutine as the puzzle manager's after-bomb-effect step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StunBomb : SpecialBomb {

	// Use this for initialization
	public override void Start () {
		base.Start();
        bomb.BombType = BOMB.STUN;
        rune.BombType = BOMB.STUN;
		
		bomb.EventDelegateAfterBombsSearch += myTurn;
        bomb.setBombData(bomb.BombType, bomb.levelOfBomb);
        if (bomb.levelOfBomb == BOMB_LEVEL.LEVEL1)
            bomb.SetIcon(BOMB.STUN, bomb.levelOfBomb, bomb.BombexplosionType);
        else
            bomb.SetIcon(); // level_2 3 4 5 6
        bomb.EventDelegateAfterEffect += setDelegate;
	}

    public override void OnDestroy()
    {
        bomb.EventDelegateAfterEffect -= setDelegate;
    }


    void myTurn()
	{
		TurnManager.Singleton.IsOppSkip = true;
	}

    void setDelegate()
	{
        // Assignment replaces any earlier after-bomb-effect handler; ExplosionAfterEffect ends at
        // once.
        bomb.puzzleManager.EventDelegateAfterBombEffect = ExplosionAfterEffect;
	}

    private IEnumerator ExplosionAfterEffect()
    {
        yield break;
    }
}
