/*
 * Flies a rune effect object along a curved three-point iTween path. On arrival it runs the
 * follow-up for the kind of move started: a hit effect and return to the pool, the last skill
 * bomb, or an obstacle rune. Each move method stores its iTween in it, and Update turns the object
 * to face its direction of travel while that tween runs.
 */
using UnityEngine;

public class MoveRune : MonoBehaviour
{
	public GameObject HitEffect;
	
	private bool isCom;
	private bool isRuneEffect;
	public Transform preParent;
	/// <summary>
	/// Local position from the previous frame, used by Update for the heading; starts at the
	/// origin.
	/// </summary>
	Vector3 beforePos = new Vector3(0,0,0);
	
	Vector3 currentPos;
	Vector3 dirVector;
	private float theta;
	
	iTween it = null;
	
    /// <summary>
    /// Pool that MoveEnd returns the object to.
    /// </summary>
    private readonly string PoolName = "RuneEffect";
    
	public void Move(Vector3 endPos, int _posY, float timeLength, bool _isCom = false, bool _isRuneEffect = false)
	{
		isCom = _isCom;
		isRuneEffect = _isRuneEffect;
		MasterAudio.PlaySound("Rune_Trail");

		Vector3 BeginPos = new Vector3(transform.position.x, transform.position.y, endPos.z);
		float moveLength = Vector3.Distance(endPos, BeginPos);
		moveLength *= 0.3f;
		// Bends the path by row: rows 0 to 5 give factors 2, 1.5, 1, 1, 1.5, 2, downward below row
		// 3 and upward from it. E.g. a distance of 10 at row 0 gives moveLength 3 and a curve of
		// -6, then -2 after the divide by 3.
		float curvePos = ((Mathf.Abs(2 * (_posY + 1) - 7) + 1) / 2);
		curvePos = (curvePos + 1) / 2.0f;
		curvePos = _posY > 2 ? moveLength * curvePos : -(moveLength * curvePos);
	
		curvePos /= 3;
		
		// Computer moves push the middle point back along x instead of forward; the vertical bend
		// is unchanged.
		if(_isCom == true)
		{
			moveLength = -moveLength;
		}
		
		Vector3 middlePos = new Vector3(BeginPos.x + moveLength, BeginPos.y + curvePos, endPos.z);
		
		Vector3[] pathReference = {BeginPos, middlePos, endPos};
		
		// iTween calls MoveEnd by name on this object when the path ends.
		iTween.MoveTo(gameObject, iTween.Hash("islocal", false, "path", pathReference, "movetopath", false, "time", timeLength, 
			"easetype", iTween.EaseType.easeInSine, "onComplete", "MoveEnd", "oncompletetarget", gameObject));

		it = gameObject.GetComponent<iTween>();
	}	
	
	public void LastBombSkillMove(Vector3 endPos, int _posY, float timeLength)
	{
		MasterAudio.PlaySound("Rune_Trail");

		Vector3 BeginPos = new Vector3(transform.position.x, transform.position.y, endPos.z);
		float moveLength = Vector3.Distance(endPos, BeginPos);
		moveLength *= 0.3f;
		
		float curvePos = _posY;
		curvePos = moveLength * curvePos;
			
		// The middle point equals the start, so this path has no sideways bend.
		Vector3 middlePos = new Vector3(BeginPos.x , BeginPos.y, endPos.z);
		
		Vector3[] pathReference = {BeginPos, middlePos, endPos};
		
		iTween.MoveTo(gameObject, iTween.Hash("islocal", false, "path", pathReference, "movetopath", false, "time", timeLength, 
			"easetype", iTween.EaseType.easeInSine, "onComplete", "LastBombMoveEnd", "oncompletetarget", gameObject));
		
		it = gameObject.GetComponent<iTween>();
	}	
	
	public void ObstacleRuneCreateMove(Vector3 endPos, int _posY, float timeLength)
	{
		MasterAudio.PlaySound("Rune_Trail");
		
		Vector3 BeginPos = new Vector3(transform.position.x, transform.position.y, endPos.z);
		float moveLength = Vector3.Distance(endPos, BeginPos);
		moveLength *= 0.3f;
		float curvePos = ((Mathf.Abs(2 * (_posY + 1) - 7) + 1) / 2);
		curvePos = (curvePos + 1) / 2.0f;
		curvePos = _posY > 2 ? moveLength * curvePos : -(moveLength * curvePos);
	
		curvePos /= 3;
		
		Vector3 middlePos = new Vector3(BeginPos.x + moveLength, BeginPos.y + curvePos, endPos.z);
		
		Vector3[] pathReference = {BeginPos, middlePos, endPos};
		
		iTween.MoveTo(gameObject, iTween.Hash("islocal", false, "path", pathReference, "movetopath", false, "time", timeLength, 
			"easetype", iTween.EaseType.easeInSine, "onComplete", "ObstacleRuneCreateMoveEnd", "oncompletetarget", gameObject));
		
		it = gameObject.GetComponent<iTween>();
	}	
	
	private void MoveEnd()
	{
		if(isRuneEffect == true)
		{
			// Player moves pass the enemy effect point and then the player's point; computer moves
			// pass them swapped.
			TurnManager.Singleton.ManagerEffect.Run(null, null, HitEffect, 1,0, (!isCom) ? TurnManager.Singleton.EffectPointToEnemy.transform : TurnManager.Singleton.EffectPointToPlayer.transform
				, (!isCom) ? TurnManager.Singleton.EffectPointToPlayer.transform : TurnManager.Singleton.EffectPointToEnemy.transform);
		}
		
		// Only objects with a recorded preParent are put back under it and returned to the pool;
		// others stay where they ended.
		if(preParent != null)
		{
			transform.parent = preParent;
            PathologicalGames.PoolManager.Pools[PoolName].Despawn(this.transform);
		}
	}

	void LastBombMoveEnd()
	{
		// The skill bomb fires only if the puzzle manager is still in the SKILLBOMB state when the
		// rune arrives.
		if (TurnManager.Singleton.PuzzleManager.lastbombstate == PuzzleManager.LASTBOMBSTATE.SKILLBOMB)
		{
			TurnManager.Singleton.PuzzleManager.LastSkillBomb();
		}

		Destroy(gameObject);
	}
	
	void ObstacleRuneCreateMoveEnd()
	{
		// Obstacle runes are added through the first enemy hench's obstacleRuneSystem, if it has
		// one.
		obstacleRuneSystem obsSystem = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponent<obstacleRuneSystem>();
		
		if(obsSystem != null)
		{
			obsSystem.AddObstacleRuneComponent();
		}

		Destroy(gameObject);
	}
	
	void Update()
	{
		// While the tween runs, rotates around z by the angle of this frame's movement. With no
		// movement, Atan2(0, 0) gives 0 and the rotation resets.
		if(it != null)
		{
			if(it.isRunning == true)
			{
				currentPos = transform.localPosition;
				
			    dirVector = currentPos - beforePos;
				
				theta = Mathf.Atan2(dirVector.y, dirVector.x) * Mathf.Rad2Deg; 
			    transform.rotation = Quaternion.Euler(0, 0, theta);
				
				if(beforePos != currentPos)
				{
					beforePos = currentPos;
				}
			}
		}
	}
}
