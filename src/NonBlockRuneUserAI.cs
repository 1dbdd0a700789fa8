/*
 * Boss AI turn that, when allowed to act, has the required obstacleRuneSystem drop block runes,
 * then waits for it to finish before moving. Play counts the turn, then runs Behavior or ends the
 * turn, and refreshes the boss icon's extra turns. IsBehaviored starts true, so Update idles until
 * Behavior starts; once the rune system reports completion, it calls HenchMove exactly once.
 */
using UnityEngine;

//RequireComponent 만으로도 Compenent가 추가된다.
[RequireComponent(typeof(obstacleRuneSystem))]
public class NonBlockRuneUserAI : PVPAI
{
    public obstacleRuneSystem    obstacleRunesystem;

    public BossIcon bossIcon;
    private bool    IsBehaviored    = true;
    public int      makeRuneCount   = 5;
    public int      maxRuneCount    = 1;
    public int      runeHp          = 1;
    
    public override void Init()
    {
        base.Init();

        obstacleRunesystem = GetComponent<obstacleRuneSystem>();
        // Init overwrites these inspector values with fixed ones.
        runeHp = 1;
        makeRuneCount = 5;

        if (TurnManager.Singleton != null)
        {
            bossIcon = TurnManager.Singleton.bossIcon;
        }
    }

    public override void Start() 
    {
		base.Start ();
    }

    public override void Update() 
    {
        // 보스 테이밍 시 배틀 도중에 보스가 교체되는데, 교체되기 전에 코루틴이 동작해 버려서 갱신된 보스에 관한 정보가 반영되지 않는 문제.
        if (IsBehaviored == false && obstacleRunesystem.getComplete == true)
        {
            IsBehaviored = true;
            HenchMove();
        }
    }


    public override void Play()
    {
        IncreaseTurnCount();
        
        if (CanBehaviorCheck())
        {
            IsBehaviored = false;
            Behavior();
        }
        else
        {
            NonBehavior();
        }

        if (bossIcon != null)
        {
            bossIcon.UpdateExtraTurn(getExtraTurn());
        }
    }

    public override void Behavior()
    {
        obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_BLOCK, runeHp);
    }

    public override void NonBehavior()
    {
        EndTurn();
    }
}
