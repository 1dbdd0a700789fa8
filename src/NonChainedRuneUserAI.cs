using UnityEngine;

//RequireComponent 만으로도 Compenent가 추가된다.
[RequireComponent(typeof(obstacleRuneSystem))]
public class NonChainedRuneUserAI : PVPAI
{
   public obstacleRuneSystem    obstacleRunesystem;

    public BossIcon bossIcon;
    private bool	IsBehaviored	= true;
	public int		makeRuneCount	= 5;
	public int		maxRuneCount	= 1;
	public int		runeHp			= 1;

	// 초기화.
	public override void Init ()
	{
		base.Init ();

        obstacleRunesystem = GetComponent<obstacleRuneSystem>();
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

    // Update is called once per frame
    public override void Update() 
    {
        // 보스 테이밍 시 배틀 도중에 보스가 교체되는데, 교체되기 전에 코루틴이 동작해 버려서 갱신된 보스에 관한 정보가 반영되지 않는 문제.
        if (IsBehaviored == false && obstacleRunesystem.getComplete == true)
        {
            // Set before HenchMove so it runs once per completed rune drop.
            IsBehaviored = true;
            HenchMove();
        }
    }

    // 행동 함수.
    public override void Play()
    {
        IncreaseTurnCount();

        if (CanBehaviorCheck())
	    {
            // The turn is finished from Update once the rune system reports completion.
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

    // 블럭 공격을 실시함.
    public override void Behavior()
    {
        // Same flow as the blocking AI but drops chained RUNETYPE_CHAINED runes.
        obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_CHAINED, runeHp);
    }

    public override void NonBehavior()
    {
        EndTurn();
    }

}
