/*
 * Base MonoBehaviour for enemy AI. It counts turns and reports when the count reaches a multiple
 * of behaviorNumber, then resets the count. Subclasses override the virtual hooks and call
 * EndTurn.
 */
using UnityEngine;

public class BaseAI : MonoBehaviour {
	
	private int turnCount = 0;

	public int behaviorNumber = 0;

	public int getCurTurn {
		get {return this.turnCount;}
	}

	// Use this for initialization
	public virtual void Start () {
		Init ();
	}

	public virtual void Init() {
		this.turnCount = 0;
	}

	public void IncreaseTurnCount() {
		this.turnCount ++;
	}

	/// <summary>
	/// With behaviorNumber 3, turnCount 3 returns true and resets to 0, while turnCount 2 returns
	/// false. A behaviorNumber of 0 throws DivideByZeroException.
	/// </summary>
	public bool CanBehaviorCheck () {

		if ( this.turnCount % this.behaviorNumber == 0 ) {
			this.turnCount = 0;
			return true;
		}
		return false;
	}

    public int getExtraTurn()
    {
        return behaviorNumber - turnCount;
    }

    public virtual bool UseSkill()
    {
        return false;
    }

    public virtual void NonBehavior()
    {
        EndTurn();
    }
	
	// Update is called once per frame
	public virtual void Update () {
	
	}

	public virtual void Play()
	{
	}

    public virtual void Behavior()
    {

    }

    public virtual void OnDestroy()
    {
    }

	/// <summary>
	/// When the player is below 1 HP, the death animation runs instead of the turn passing.
	/// </summary>
	protected void EndTurn() 
	{
        if (TurnManager.Singleton.Hench_player.GetHp() < 1)
        {
            if (TurnManager.Singleton.Hench_player.gameObject.activeSelf)
                StartCoroutine(TurnManager.Singleton.Hench_player.IEnumDathAnimation());
        }
        else
        {
		
			TurnManager.Singleton.TurnOver(CurTurn.Enemy);	
        }
    }
}
