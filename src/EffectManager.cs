/*
 * Plays a three-stage attack effect: a start effect at the shooter, then a trail that either stays
 * in place or flies along a randomized iTween path toward the target, then an end effect parented
 * to the target. Run loads or takes prefabs and packs them into one EffectParam for the
 * SchedulingEffect coroutine, which fires one or more shots through RunEffect. Each stage's
 * coroutine or iTween callback starts the next stage, and progress delegates registered for the
 * cast's key hear step 1, 2 or 3 when a stage spawns and when it ends. Effects with looping
 * particles count as lasting 9999 seconds and are kept per target in TargetToBuffEffect instead of
 * being destroyed on a timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour {

	public const float DEFAULT_EFFECT_TIME = 10f;
	/// <summary>
	/// Number of points CreateRandomPath puts in each flying trail's path, counting both ends; with
	/// 10 the straight line is cut into 9 equal steps.
	/// </summary>
	public const int DEFAULT_PATHPOINT_NUM = 10;
	
	public enum Axis
	{
		NONE,
		x,
		y,
		z,
	}
	/// <summary>
	/// Used in RunTrailEffect and CreateRandomPath: the chosen world axis of the trail's
	/// destination, and of fully random path points, is replaced by the start point's value, so the
	/// trail never moves along that axis; NONE leaves the path free.
	/// </summary>
	public Axis RestrictFor = Axis.NONE; // 限制特效路線會往某個的是方，比如説我想要特效打出去總是往水平，那這個variable就可以調成x或y

	/// <summary>
	/// Serializable so a test instance can be edited in the inspector. One instance is shared by
	/// every shot of a cast, so the scheduler's changes to it (clearing PrefabStartEffect, setting
	/// IsLastShot) are seen by shots still in flight.
	/// </summary>
	[System.Serializable]
	public class EffectParam
	{
		public string Key = string.Empty;
		public GameObject PrefabStartEffect = null;
		public GameObject PrefabTrailEffect = null;
		public GameObject PrefabEndEffect = null;
		public Transform Shooter;
		public Transform Target = null;
		public float Speed = 0f;
		public float TrailDeviation = 0.5f; // 讓特效軌道隨機偏移
		public bool TrailUsingFullRandom = false; // 使特效軌道更隨機偏移
		public float FiringRate = 0.5f; // 發攻擊間隔時間
		public int FireNumber = 1; // 複數施放攻擊用
		/// <summary>
		/// Backing field of IsRunningCast; it is true while a simultaneous cast's start effect
		/// plays, and SchedulingEffect holds the next shot until it is false.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private bool myIsRunningCast = false;
		public bool IsSimultaneousFire = false; // 同時施放攻擊用
		public bool CanBreakBuff = false; // 可干擾先前指定對象身上的buff效果(目前只針對特指无时长限制的基础buff)
		public bool IsLastShot = false; // 可判斷是否為Sequence中的最後一發子彈(若你的特效含多種發射(單/複數)時可用之)

		/// <summary>
		/// Gives the same defaults as the field initializers; Shooter is left null.
		/// </summary>
		public EffectParam()
		{
			Key = string.Empty;
			PrefabStartEffect = null;
			PrefabTrailEffect = null;
			PrefabEndEffect = null;
			Target = null;
			Speed = 0f;
			TrailDeviation = 0.5f;
			TrailUsingFullRandom = false;
			FiringRate = 0.5f;
			FireNumber = 1;
			IsSimultaneousFire = false;
			CanBreakBuff = false;
			IsLastShot = false;
		}

		/// <summary>
		/// Copies every public setting but not the running-cast flag, which stays false, so a copy
		/// can be scheduled without being blocked by the source's state.
		/// </summary>
		public EffectParam(EffectParam rightHand)
		{
			this.Key = rightHand.Key;
			this.PrefabStartEffect = rightHand.PrefabStartEffect;
			this.PrefabTrailEffect = rightHand.PrefabTrailEffect;
			this.PrefabEndEffect = rightHand.PrefabEndEffect;
			this.Target = rightHand.Target;
			this.Shooter = rightHand.Shooter;
			this.Speed = rightHand.Speed;
			this.TrailDeviation = rightHand.TrailDeviation;
			this.TrailUsingFullRandom = rightHand.TrailUsingFullRandom;
			this.FiringRate = rightHand.FiringRate;
			this.FireNumber = rightHand.FireNumber;
			this.IsSimultaneousFire = rightHand.IsSimultaneousFire;
			this.CanBreakBuff = rightHand.CanBreakBuff;
			this.IsLastShot = rightHand.IsLastShot;
        }

		public bool IsRunningCast
		{
			get{ return myIsRunningCast; }
			set{ myIsRunningCast = value; }
		}
	}

	/// <summary>
	/// Per-trail state shared by RunTrailEffect, the iTween update and complete callbacks and
	/// WaitingToRunEndEffect. TimerForEndEffect counts travel time and TimeToWaitForEndEffect holds
	/// the expected travel time. ExtraParamForEndEffect is set to null once the end effect has been
	/// started from its timing rule.
	/// </summary>
	private class EndEffectParam
	{
		public EffectParam Param = null;
		public GameObject TrailEffect = null;
		public EffectExtraParam ExtraParamForEndEffect = null;
		public float TimerForEndEffect = 0f;
		public float TimeToWaitForEndEffect = 0f;
		public bool EndEffectStarted = false;
	}

    // 進度事件
    public delegate void EffectProgressDelegate(string key, int step, Transform target, bool isLastShot, bool beforeRun = false);
    /// <summary>
    /// Progress listeners by cast key. Steps are 1 for the start effect, 2 for the trail and 3 for
    /// the end effect; beforeRun is true when the stage's object is spawned and false when it
    /// finishes. A cast only notifies the entry whose key equals its EffectParam.Key, which
    /// defaults to an empty string.
    /// </summary>
    private Dictionary<string, EffectProgressDelegate> myEffectProgressMethods = new Dictionary<string, EffectProgressDelegate>();
    /// <summary>
    /// Removing and then re-adding the delegate keeps it in the chain once even if it was
    /// registered before, so repeated setup calls don't make it fire several times per event.
    /// </summary>
    public void SetEffectProgressDelegate(EffectProgressDelegate delegateToAdd, string key = "")
    {
		// 新增Delegate，並且去除重複
		if ( myEffectProgressMethods.ContainsKey( key ) )
		{
    		myEffectProgressMethods[ key ] -= delegateToAdd;
    		myEffectProgressMethods[ key ] += delegateToAdd;
    	}
    	else
    	{
    		myEffectProgressMethods[ key ] = delegateToAdd;
    	}
    }

	// 特效播放器(FORMAT 1):用名字的方式進行施放SIMPLE版
    public void Run(string nameStartEffect, string nameTrailEffect, string nameEndEffect, int fireNumber, float firingRate, Transform target, Transform shooter = null, bool isSimultaneousFire = false, bool canBreakBuff = false, float speed = 0f, float trailDeviation = 0.5f, bool usingFullRandomTrail = false, string key = "")
    {
        // Names are resolved under Resources/Effects, cache first; a null or empty name leaves
        // that stage empty.
        GameObject prefabStartEffect = null,  prefabTrailEffect = null, prefabEndEffect = null;

        // StartEffect
        if ( !string.IsNullOrEmpty( nameStartEffect ) )
        {
        	ZENTATROLogger.Log( "Try to load - Effects/" + nameStartEffect );
        	// Resources.Load results are cached by name, including null for a failed load, so a
        	// missing prefab is not loaded again, but its error is still logged on each call.
        	if ( EffectNameToPrefab.ContainsKey( nameStartEffect ) )
        	{
        		prefabStartEffect = EffectNameToPrefab[ nameStartEffect ];
        	}
        	else
        	{
	            prefabStartEffect = (GameObject)Resources.Load("Effects/" + nameStartEffect);
	            EffectNameToPrefab[ nameStartEffect ] = prefabStartEffect;
            }
            
        	if ( prefabStartEffect == null )
        	{
        		ZENTATROLogger.Log( "StartEffect name : " + nameStartEffect + " can't be loaded" , ZENTATROLogger.LEVEL.ERROR );
        	}
        }

        // TrailEffect
        if ( !string.IsNullOrEmpty( nameTrailEffect ) )
        {
        	if ( EffectNameToPrefab.ContainsKey( nameTrailEffect ) )
        	{
        		prefabTrailEffect = EffectNameToPrefab[ nameTrailEffect ];
        	}
        	else
        	{
            	prefabTrailEffect = (GameObject)Resources.Load("Effects/" + nameTrailEffect);
            	EffectNameToPrefab[ nameTrailEffect ] = prefabTrailEffect;
            }
            
        	if ( prefabTrailEffect == null )
        	{
        		ZENTATROLogger.Log( "TrailEffect name : " + nameTrailEffect + " can't be loaded", ZENTATROLogger.LEVEL.WARNING );
        	}
        }

        // EndEffect
        if ( !string.IsNullOrEmpty( nameEndEffect ) )
        {
        	if ( EffectNameToPrefab.ContainsKey( nameEndEffect ) )
        	{
        		prefabEndEffect = EffectNameToPrefab[ nameEndEffect ];
        	}
        	else
        	{
	            prefabEndEffect = (GameObject)Resources.Load("Effects/" + nameEndEffect);
	            EffectNameToPrefab[ nameEndEffect ] = prefabEndEffect;
            }
            
        	if ( prefabEndEffect == null )
        	{
        		ZENTATROLogger.Log( "StartEffect name : " + nameEndEffect + " can't be loaded", ZENTATROLogger.LEVEL.WARNING );
        	}
        }

        // Missing prefabs are passed on as null; each such stage is then skipped and the chain
        // moves on to the next one.
        Run(prefabStartEffect, prefabTrailEffect, prefabEndEffect, fireNumber, firingRate, target, shooter, isSimultaneousFire, canBreakBuff, speed, trailDeviation, usingFullRandomTrail, key);
    }

	// 特效播放器(FORMAT 2):用Prefab的方式進行施放REAL版
    public void Run(GameObject prefabStartEffect, GameObject prefabTrailEffect, GameObject prefabEndEffect, int fireNumber, float firingRate, Transform target, Transform shooter = null, bool isSimultaneousFire = false, bool canBreakBuff = false, float speed = 0f, float trailDeviation = 0.5f, bool usingFullRandomTrail = false, string key = "")
    {
    	// Builds a fresh param on each call, so casts running at the same time don't share state.
    	EffectParam theEffectParam = new EffectParam();
    	theEffectParam.Key = key;

    	theEffectParam.PrefabStartEffect = prefabStartEffect;
        theEffectParam.PrefabTrailEffect = prefabTrailEffect;
        theEffectParam.PrefabEndEffect = prefabEndEffect;
        theEffectParam.FireNumber = fireNumber;
        theEffectParam.FiringRate = firingRate;
        theEffectParam.Target = target;
        theEffectParam.Shooter = shooter;
        theEffectParam.IsSimultaneousFire = isSimultaneousFire;
        theEffectParam.CanBreakBuff = canBreakBuff;
        // A speed of 0.01 or less means the manager-wide Speed is used; for example speed 0 with
        // Speed 1 makes the trail travel 1 unit per second.
        theEffectParam.Speed = ( speed > 0.01f ? speed : Speed );
        theEffectParam.TrailDeviation = trailDeviation;
        theEffectParam.TrailUsingFullRandom = usingFullRandomTrail;

    	// Returns at once; the shots are fired over later frames by the coroutine.
    	StartCoroutine(SchedulingEffect(theEffectParam));
    }

	// 特效播放器(FORMAT 3):用參數傳遞的方式進行施放
	public IEnumerator SchedulingEffect(EffectParam param)
	{
        // When the end effect has a looping particle system (it is then kept as the target's buff
        // effect), only one shot is fired whatever FireNumber says. A FireNumber of 0 or less
        // fires nothing.
        int curRunNumber = param.FireNumber;
        if (this.GetEffectLoop(param.PrefabEndEffect))
        {
            curRunNumber = 1;
        }

        float timeDelta = 0f;
        while (curRunNumber > 0)
        {
			// Resumes on a later frame, so each pass of the loop covers at least one frame and
			// Time.deltaTime adds up elapsed time.
			yield return new WaitForSeconds(0.0001f);

            // Sequential fire waits until FiringRate has passed, even before the first shot:
            // FireNumber 3 with FiringRate 0.5 fires at about 0.5 s, 1.0 s and 1.5 s. Simultaneous
            // fire ignores FiringRate and only waits while a start effect is still playing.
            // Because the start prefab is cleared after the first shot, later simultaneous shots
            // fire on consecutive frames.
            if (!param.IsSimultaneousFire) // 不是同時施放
            {
                timeDelta += Time.deltaTime;
                if (timeDelta < param.FiringRate) continue;
            }
            else if (param.IsSimultaneousFire && param.IsRunningCast)
                continue; // 假使是同時施放，就要先做確認事情，看是不是正在施放特效

            // IsLastShot is set on the shared param, so callbacks of earlier shots that arrive
            // after this point also report true.
            if (curRunNumber == 1)
            {
                param.IsLastShot = true;
            }

            RunEffect(param);

            // Only the first shot plays the start effect; later shots go straight to the trail
            // because RunEffect finds no start prefab.
            if (curRunNumber == param.FireNumber)
                param.PrefabStartEffect = null;

            curRunNumber--;
            timeDelta = 0f;
        }
	}

	// 特效播放器(FORMAT 4):施放特效
    public void RunEffect(EffectParam param)
    {
        // Target must be set. Its up direction is stored for CreateRandomPath, which offsets path
        // points along it; the field is shared, so the latest shot's target is the one used.
        myCurUpside = param.Target.TransformDirection(Vector3.up);

        if (param.PrefabStartEffect != null)
        {
            var curEffect = (GameObject)Instantiate(param.PrefabStartEffect);
            // 确保继承EffectManager所在Layer
            NGUITools.SetLayer(curEffect, this.gameObject.layer);
            // The prefab's own local position and scale serve as an offset; they are saved before
            // parenting because changing the parent keeps world values and alters the local ones.
            Vector3 originPos = curEffect.transform.localPosition;
            Vector3 originSca = curEffect.transform.localScale;
            // 9999 marks a looping effect; anything under 9000 is a finite lifetime in seconds.
            float effectLifeTime = EffectManager.GetEffectLifeTime(curEffect);
            if (param.Shooter == null)
            {
                ZENTATROLogger.Log("Shooter hasn't been set", ZENTATROLogger.LEVEL.ERROR);
                return;
            }
            // Finite effects follow the shooter; looping ones go under the TurnManager effect
            // point for the shooter's side, chosen by its Hench pilot.
            if (effectLifeTime < 9000f)
            {
                curEffect.transform.parent = param.Shooter;
            }
            else
            {
        		if (param.Shooter.GetComponent<Hench>().GetPilot() == CurTurn.Player)
        		{
                    curEffect.transform.parent = TurnManager.Singleton.EffectPointToPlayer.transform;
        		}
        		else
        		{
                    curEffect.transform.parent = TurnManager.Singleton.EffectPointToEnemy.transform;
        		}
            }

            // The final local position is the prefab offset plus this manager's own local
            // position, under the new parent.
            curEffect.transform.localPosition = originPos + transform.localPosition;
            curEffect.transform.localScale = originSca;

            // Blocks the next simultaneous shot in SchedulingEffect until RuningEffect clears the
            // flag after this effect ends.
            if (param.IsSimultaneousFire)
                param.IsRunningCast = true;

            // 進度事件
            if (myEffectProgressMethods.ContainsKey(param.Key))
            {
                myEffectProgressMethods[param.Key].Invoke(param.Key, 1, param.Target, param.IsLastShot, true);
            }

            StartCoroutine(RuningEffect(param, curEffect, effectLifeTime, true));
        }
        else
        {
            // With no start effect there is nothing to wait for, so RuningEffect goes straight to
            // the trail.
            StartCoroutine(RuningEffect(param, null, 0f, true));
        }
    }

	// 特效播放器(FORMAT 5):管理特效時程
    private IEnumerator RuningEffect(EffectParam param, GameObject curEffect, float timeToWait, bool forStart)
    {
    	// Serves the start stage (forStart true, which then launches the trail) and the end stage
    	// (forStart false, which may then break the target's buff). A null effect skips the
    	// waiting and the progress events.
    	bool trailEffectHasBeenAlreadyStarted = false;
    	if (curEffect != null)
    	{
			EffectExtraParam extraParamForTrail = null;
			// The trail prefab's StartTime is an offset from the end of the start effect: a
			// negative value starts the trail that many seconds before it ends, a positive value
			// starts it that long after.
			if (forStart && param.PrefabTrailEffect != null)
			{
				extraParamForTrail = param.PrefabTrailEffect.GetComponent<EffectExtraParam>();
			}

    		if (timeToWait < 9000f)
    		{
	            float timer = 0;
	            while (true)
	            {
	    			yield return new WaitForSeconds(0.0001f);

	                timer += Time.deltaTime;
	                if (timer >= timeToWait) break;

					// Inside the loop timer is still below timeToWait, so this fires only for a
					// negative StartTime; timeToWait 2 with StartTime -0.5 starts the trail at
					// timer 1.5.
					if (extraParamForTrail != null && 
						!trailEffectHasBeenAlreadyStarted && 
						timer - timeToWait >= extraParamForTrail.StartTime)
					{
						extraParamForTrail = null;
						RunTrailEffect(param);
						trailEffectHasBeenAlreadyStarted = true;
					}
	            }

	            // The start effect is removed when its lifetime is up, even if the trail has
	            // already started.
	            Destroy(curEffect);

				// For a positive StartTime the count goes on after the start effect is gone;
				// StartTime 0.3 ends this loop about 0.3 s later, and the trail is then launched
				// at the bottom of the method.
				while (extraParamForTrail != null)
				{
          			yield return new WaitForSeconds(0.0001f);

	                timer += Time.deltaTime;
					if (!trailEffectHasBeenAlreadyStarted && 
						timer - timeToWait >= extraParamForTrail.StartTime)
					{
						extraParamForTrail = null;
					}
				}
			}
            else
            {
                // Looping effects are not destroyed here. Each becomes the target's buff effect,
                // replacing and destroying any earlier one, and is removed later by a breaking end
                // effect or RemoveNonDestructuableEffect.
                if (TargetToBuffEffect.ContainsKey(param.Target))
                {
                    Destroy(TargetToBuffEffect[param.Target]);
                }
                TargetToBuffEffect[param.Target] = curEffect;
            }

            // Cleared only after the wait, so a simultaneous cast with a finite start effect fires
            // its next shot only once this one has finished.
            if (param.IsSimultaneousFire)
                param.IsRunningCast = false;

            // 進度事件
			if (myEffectProgressMethods.ContainsKey( param.Key ))
			{
				if (forStart)
				{
					myEffectProgressMethods[ param.Key ]( param.Key, 1, param.Target, param.IsLastShot, false );
				}
				else
				{
					myEffectProgressMethods[ param.Key ]( param.Key, 3, param.Target, param.IsLastShot, false );
				}
			}
    	}

        // End stage: with CanBreakBuff the target's stored looping effect is destroyed and
        // forgotten once the end effect has finished, and the chain stops here.
        if (!forStart)
        {
            if (param.CanBreakBuff)
                if (TargetToBuffEffect.ContainsKey(param.Target))
                {
                    Destroy(TargetToBuffEffect[param.Target]);
                    TargetToBuffEffect.Remove(param.Target);
                }
            yield break;
        }

		// The trail was already launched early inside the wait loop, so launching it again here
		// would create a second trail.
		if ( trailEffectHasBeenAlreadyStarted )
		{
			yield break;
		}

        RunTrailEffect(param);
    }

    // 特效播放器(FORMAT 6):軌道特效
	public void RunTrailEffect (EffectParam param)
	{
		// endParam carries this trail's state to whichever completion path runs.
		EndEffectParam endParam = new EndEffectParam();
		endParam.Param = param;
		endParam.TrailEffect = null;
		
		if (param.PrefabTrailEffect != null)
		{
			// The shooter is the trail's parent and its Hench pilot decides the facing; without a
			// Hench the cast stops here and no end effect plays.
			var theChench = param.Shooter.GetComponentInChildren<Hench>();
			if (theChench == null)
			{
				Debug.Log ("Not exist - " + param.Shooter.name, param.Shooter.gameObject);
				ZENTATROLogger.Log("Shooter doesn't contains Hench component. It might be because of changing scene", ZENTATROLogger.LEVEL.WARNING);
				return;
			}

			var curEffect = (GameObject) Instantiate (param.PrefabTrailEffect);
			// 确保继承EffectManager所在Layer
			NGUITools.SetLayer(curEffect, this.gameObject.layer);
			var originPos = curEffect.transform.localPosition;
			var originSca = curEffect.transform.localScale;

			var extraParamForTrail = curEffect.GetComponent<EffectExtraParam>();
			
			curEffect.transform.parent = param.Shooter;
			// OffsetStartPoint shifts the trail's spawn point relative to the shooter.
			curEffect.transform.localPosition = originPos + transform.localPosition + (extraParamForTrail != null ? extraParamForTrail.OffsetStartPoint : Vector3.zero);
			curEffect.transform.localScale = originSca;

			// think about direction
			if (theChench.GetPilot() == CurTurn.Enemy)
			{
				curEffect = ChangeEffectFaceDirection(curEffect);
			}

			// Destination in world space: the target's origin shifted by OffsetEndPoint in the
			// target's local space.
			var target = param.Target.transform.TransformPoint(extraParamForTrail != null ? extraParamForTrail.OffsetEndPoint : Vector3.zero ) ;
			// With RestrictFor set to y, a trail at y 2 aimed at a target at y 5 flies to y 2.
			if (RestrictFor == Axis.x)
			{
				target = new Vector3(curEffect.transform.position.x, target.y, target.z);
			}
			else if (RestrictFor == Axis.y)
			{
				target = new Vector3(target.x, curEffect.transform.position.y, target.z);
			}
			else if (RestrictFor == Axis.z)
			{
				target = new Vector3(target.x, target.y, curEffect.transform.position.z);
			}

			// 進度事件
			if (myEffectProgressMethods.ContainsKey(param.Key))
			{
				myEffectProgressMethods[param.Key](param.Key, 2, param.Target, param.IsLastShot, true);
			}

			var effectLifeTime = EffectManager.GetEffectLifeTime(curEffect);
			endParam.TrailEffect = curEffect;
			endParam.ExtraParamForEndEffect = (param.PrefabEndEffect != null ? param.PrefabEndEffect.GetComponent<EffectExtraParam>() : null);
			// A finite trail stays where it spawned for its lifetime; a looping trail flies to the
			// target and is ended by iTween's completion callback.
			if (effectLifeTime < 9000f)
			{
				StartCoroutine(RunningSpotTrailEffect(endParam, effectLifeTime));
			}
			else
			{
				var path = CreateRandomPath(curEffect.transform.position, target, param.TrailDeviation, param.TrailUsingFullRandom);
				var myFinalSpeed = (param.Speed > 0.01f ? param.Speed : Speed);

				endParam.TimerForEndEffect = 0f;
				// Expected travel time, used for end-effect timing; a path length of 6 at speed 2
				// gives 3 s.
				endParam.TimeToWaitForEndEffect = iTween.PathLength(path) / myFinalSpeed;
				
				// iTween calls OnUpdateTrailEffect on each update and OnCompleteTrailEffect on
				// arrival, by method name on this GameObject and each time with endParam, so those
				// names must stay as they are.
				iTween.MoveTo (curEffect, iTween.Hash (	"name", curEffect.name, 
														"path", path, 
														"movetopath", false, "islocal", false, 
														"speed", myFinalSpeed, "easetype", iTween.EaseType.linear, 
														"onupdatetarget", this.gameObject, "onupdate", "OnUpdateTrailEffect", "onupdateparams", endParam,
														"oncompletetarget", this.gameObject, "oncomplete", "OnCompleteTrailEffect", "oncompleteparams", endParam	));
			}
		}
		else if (endParam != null)
		{
			// With no trail prefab the completion path runs at once, and with no end-effect timing
			// set it plays the end effect immediately.
			OnCompleteTrailEffect(endParam);
		}
	}

	// 特效播放器(FORMAT 7):管理定點軌道特效
	private IEnumerator RunningSpotTrailEffect(EndEffectParam endParam, float timeToWait)
	{
		// Reached only from RunTrailEffect with a finite lifetime. As with the start stage, a
		// negative StartTime on the end effect starts it that many seconds before the trail's
		// lifetime ends.
		if (endParam.TrailEffect == null) yield break;

		bool endEffectHasBeenAlreadyStarted = false;
		if (timeToWait < 9000f)
		{
			float timer = 0f;
			while (true)
            {
    			yield return new WaitForSeconds(0.0001f);

                timer += Time.deltaTime;
                if (timer >= timeToWait) break;

				if (endParam.ExtraParamForEndEffect != null && timer - timeToWait >= endParam.ExtraParamForEndEffect.StartTime)
				{
					endParam.ExtraParamForEndEffect = null;
					RunEndEffect(endParam.Param);
					endEffectHasBeenAlreadyStarted = true;
				}
            }

			OnCompleteSpotTrailEffect(endParam, endEffectHasBeenAlreadyStarted);
		}
		else
		{
			OnCompleteSpotTrailEffect(endParam, endEffectHasBeenAlreadyStarted);
		}
	}

	// 特效播放器(FORMAT 8):管理軌道特效根據時間倒數
	private void OnUpdateTrailEffect(EndEffectParam endParam)
	{
		// Null once the end effect has started, or when the end prefab has no EffectExtraParam;
		// the trail then just travels and completion handles the end effect.
		if (endParam.ExtraParamForEndEffect == null) return;

		endParam.TimerForEndEffect += Time.deltaTime;
		// Fires early only for a negative StartTime: 3 s of travel with StartTime -0.5 starts the
		// end effect at about 2.5 s. The flag stops OnCompleteTrailEffect from starting it again.
		if (endParam.TimerForEndEffect - endParam.TimeToWaitForEndEffect >= endParam.ExtraParamForEndEffect.StartTime)
		{
			endParam.ExtraParamForEndEffect = null;
			endParam.EndEffectStarted = true;
			RunEndEffect(endParam.Param);
		}
	}

	// 特效播放器(FORMAT 9):軌道特效結束時的事情
	private void OnCompleteSpotTrailEffect(EndEffectParam endParam, bool startedEndEffect)
	{
		if ( endParam.TrailEffect != null )
		{
			// Deactivated before Destroy so it vanishes now, since Destroy only takes effect later
			// in the frame.
			endParam.TrailEffect.SetActive(false);
			Destroy(endParam.TrailEffect);
			endParam.TrailEffect = null;

			// 進度事件
			if (myEffectProgressMethods.ContainsKey(endParam.Param.Key))
			{
				myEffectProgressMethods[endParam.Param.Key]( endParam.Param.Key, 2, endParam.Param.Target, endParam.Param.IsLastShot, false );
			}
		}

		// Timing still pending means a delayed start; otherwise the end effect starts now unless
		// it already started early. For a spot trail the travel fields are 0, so StartTime 0.4
		// delays the end effect 0.4 s after the trail is gone.
		if (endParam.ExtraParamForEndEffect != null)
		{
			StartCoroutine( WaitingToRunEndEffect( endParam ) );
		}
		else if (!startedEndEffect)
		{
			RunEndEffect(endParam.Param);
		}
	}

	// 特效播放器(FORMAT 10):軌道特效結束時的事情
	private void OnCompleteTrailEffect(EndEffectParam endParam)
	{
		if ( endParam.TrailEffect != null )
		{
			endParam.TrailEffect.SetActive(false);
			Destroy(endParam.TrailEffect);
			endParam.TrailEffect = null;

			// 進度事件
			if (myEffectProgressMethods.ContainsKey(endParam.Param.Key))
			{
				myEffectProgressMethods[endParam.Param.Key](endParam.Param.Key, 2, endParam.Param.Target, endParam.Param.IsLastShot, false);
			}
		}

		// Same rule as the spot version, but the early-start flag lives in endParam because the
		// iTween callbacks keep no local state.
		if (endParam.ExtraParamForEndEffect != null)
		{
			StartCoroutine( WaitingToRunEndEffect( endParam ) );
		}
		else if (!endParam.EndEffectStarted)
		{
			RunEndEffect(endParam.Param);
		}
	}

	// 特效播放器(FORMAT 11):等待播放最終結果
	private IEnumerator WaitingToRunEndEffect(EndEffectParam endParam)
	{
		// The callers only come here with timing present; this check lets the method work without
		// it too.
		if (endParam.ExtraParamForEndEffect == null)
		{
			RunEndEffect(endParam.Param);
			yield break;
		}
		
		// Continues from the travel timer, so for a flying trail timer minus travel time starts
		// near 0 and the end effect starts StartTime seconds after arrival; for a spot trail both
		// fields are 0.
		float timer = endParam.TimerForEndEffect;
		while( true )
		{
		    yield return new WaitForSeconds(0.0001f);
		    
			timer += Time.deltaTime;
		    if ( endParam.ExtraParamForEndEffect != null && timer - endParam.TimeToWaitForEndEffect >= endParam.ExtraParamForEndEffect.StartTime )
		    {
		    	endParam.ExtraParamForEndEffect = null;
		    	RunEndEffect(endParam.Param);
		    	yield break;
		    }
		}
	}

	// 特效播放器(FORMAT 12):施放尾端特效
	private void RunEndEffect(EffectParam param)
	{
		// With no end prefab the chain ends: no step 3 events and no buff breaking, even with
		// CanBreakBuff.
		if (param.PrefabEndEffect == null) return;

		var curEffect = (GameObject) Instantiate (param.PrefabEndEffect);
		// 确保继承EffectManager所在Layer
		NGUITools.SetLayer(curEffect, this.gameObject.layer);
		var enemyEndEffectOffset = curEffect.transform.localPosition;
		var enemyEndEffectScale = curEffect.transform.localScale;
		// Parented to the target so it follows it; the prefab's local position plus the manager's
		// local position becomes its offset.
		curEffect.transform.parent = param.Target;
		curEffect.transform.localPosition = enemyEndEffectOffset + transform.localPosition;
		curEffect.transform.localScale = enemyEndEffectScale;

		// 進度事件
		if (myEffectProgressMethods.ContainsKey(param.Key))
		{
			myEffectProgressMethods[param.Key]( param.Key, 3, param.Target, param.IsLastShot, true );
		}

		// Its lifetime decides whether RuningEffect destroys it after that time or keeps it as the
		// target's buff effect.
		StartCoroutine (RuningEffect(param, curEffect, EffectManager.GetEffectLifeTime(curEffect), false));
	}

	// 移除特效
	public void RemoveNonDestructuableEffect(Transform target)
	{
		// StartCoroutine runs the coroutine up to its first yield at once, so the removal happens
		// during this call.
		StartCoroutine(RemovingNonDestructableEffect(target));
	}

	public IEnumerator RemovingNonDestructableEffect(Transform target)
	{
        // Does nothing when the target has no stored looping effect.
        if (TargetToBuffEffect.ContainsKey(target))
        {
            Destroy(TargetToBuffEffect[target]);
            TargetToBuffEffect.Remove(target);
        }
        yield break;
	}

	/// <summary>
	/// Returns an effect's lifetime in seconds, or 9999 when anything in it loops, which callers
	/// test against 9000; the result is 0 for null or for an effect with no particle components.
	/// </summary>
	public static float GetEffectLifeTime(GameObject target)
	{
		if (target == null) return 0f;
		
		float curEffectLifeTime = 0f;
		// Stays true while nothing looping has been found; false means the effect loops.
		bool theEffectLoop = true;
		float theTimeTemp = 0f;

		// Includes inactive children, so disabled sub-effects also count.
		var particleSystems = target.GetComponentsInChildren<ParticleSystem>( true );

		if (particleSystems.Length > 0)
		{
			for (int i = 0; i < particleSystems.Length; i++)
			{
				if (particleSystems[i] == null) continue;
				// Each system's length is startLifetime plus startDelay, and the largest wins:
				// systems of 1.5 + 0.2 and 2.0 + 0 give 2.0.
				var theTimeTemp2 = particleSystems[i].startLifetime + particleSystems[i].startDelay;
				if (curEffectLifeTime <= theTimeTemp2)
				{
					curEffectLifeTime = theTimeTemp2;
				}
				if (theEffectLoop && particleSystems[i].loop)
				{
					theEffectLoop = false;
				}
			}
			curEffectLifeTime = theEffectLoop ? curEffectLifeTime : 9999f;
		}
		
		// 檢查Old Version的Particle Emitter + Particle Animator
		if (curEffectLifeTime < 9000f)
		{
			var particleAnimators = new List<ParticleAnimator>();
			particleAnimators.Add( target.GetComponent<ParticleAnimator>() );
			particleAnimators.AddRange( target.GetComponentsInChildren<ParticleAnimator>( true ) );
			for (int i = 0; i < particleAnimators.Count; i++)
			{
				if (particleAnimators[i] == null || particleAnimators[i].autodestruct) continue;
				theEffectLoop = false;
				break;
			}
			
			if (theEffectLoop)
			{
				var particleEmitters = new List<ParticleEmitter>();
				particleEmitters.Add( target.GetComponent<ParticleEmitter>() );
				particleEmitters.AddRange( target.GetComponentsInChildren<ParticleEmitter>( true ) );
				for (int i = 0; i < particleEmitters.Count; i++)
				{
					if (particleEmitters[i] == null) continue;
					theTimeTemp = particleEmitters[i].maxEnergy;
					if (theTimeTemp > curEffectLifeTime)
					{
						curEffectLifeTime = theTimeTemp;
					}
				}
			}
			
			if (!theEffectLoop)
			{
				curEffectLifeTime = 9999f;
			}
		}

		return curEffectLifeTime;
	}

    /// <summary>
    /// True when any ParticleSystem in the effect, active or not, is set to loop; unlike
    /// GetEffectLifeTime it ignores legacy components. Null gives false.
    /// </summary>
    private bool GetEffectLoop(GameObject effect)
    {
        if (effect == null)
            return false;

		var particleSystems = effect.GetComponentsInChildren<ParticleSystem>( true );
		for (int i = 0; i < particleSystems.Length; i++) {
			if ( particleSystems [i].loop ) {
				return true;
			}
		}

		return false;
    }

    /// <summary>
    /// Sets the world Y rotation to 180, keeping X and Z, and mirrors the texture of each legacy
    /// ParticleRenderer on the object and its active children. Returns the same object.
    /// </summary>
    private GameObject ChangeEffectFaceDirection(GameObject effect)
    {
        Vector3 theTransformRotation;
        theTransformRotation = effect.transform.eulerAngles;
        effect.transform.eulerAngles = new Vector3(theTransformRotation.x, 180f, theTransformRotation.z);

        var theParticleSystemRenderer = new List<ParticleRenderer>();
        theParticleSystemRenderer.Add(effect.GetComponent<ParticleRenderer>());
        theParticleSystemRenderer.AddRange(effect.GetComponentsInChildren<ParticleRenderer>());
        for (int i = 0; i < theParticleSystemRenderer.Count; i++)
        {
        	if (theParticleSystemRenderer[i] == null) continue;
            // Reading material gives each renderer its own material instance, so the flip does not
            // touch the shared asset.
            theParticleSystemRenderer[i].material.mainTextureScale = new Vector2(-1, -1);
        }

        return effect;
    }

    /// <summary>
    /// Builds DEFAULT_PATHPOINT_NUM world points whose first and last are the given ends; iTween
    /// moves through them in order.
    /// </summary>
    private Vector3[] CreateRandomPath (Vector3 from, Vector3 to, float trailDeviation, bool usingFullRandom)
    {
        Vector3 theDirection = (to - from).normalized;

        // 軌道亂數化的技術細節
        var path = new Vector3[DEFAULT_PATHPOINT_NUM];
        path [0] = from;
        path [path.Length - 1] = to;

        // Step between evenly spaced points: from (0,0,0) to (9,0,0) gives 1, so point i lies at
        // (i,0,0) before its random shift.
        float theDistanceSensitivity = (Vector3.Distance (from, to) / (path.Length - 1));
        for (int i = 1; i < path.Length - 1; i++)
        {
            if (!usingFullRandom)
            {
                // Normal mode shifts each inner point along the stored target up direction by a
                // random amount within plus or minus trailDeviation.
                path [i] = from + theDirection * theDistanceSensitivity * i + myCurUpside * Random.Range (trailDeviation * -1, trailDeviation);
            }
            else
            {
                // Full random mode scatters each inner point around the start, not along the line,
                // by up to trailDeviation on each axis, holding RestrictFor's axis at the start
                // value.
                path [i] = new Vector3 (
                                        ( RestrictFor == Axis.x ? from.x : from.x + Random.Range(trailDeviation * -1, trailDeviation) ), 
                                        ( RestrictFor == Axis.y ? from.y : from.y + Random.Range(trailDeviation * -1, trailDeviation) ), 
                                        ( RestrictFor == Axis.z ? from.z : from.z + Random.Range(trailDeviation * -1, trailDeviation) ) 
                                    );
            }
        }

        return path;
    }

    /// <summary>
    /// Sprite switched on and off by OnDim and OffDim; it must be assigned before they are called.
    /// </summary>
    public UISprite Sprite_Dim = null;

    public void OnDim() { Sprite_Dim.enabled = true; }
    public void OffDim() { Sprite_Dim.enabled = false; }

    public TweenAlpha TweenAlpha_DamageEffect = null;

    /// <summary>
    /// Plays the alpha tween over runTime seconds, and returns without doing anything when no tween
    /// is assigned.
    /// </summary>
    public void RunDamageEffect(float runTime = 0.25f)
    {
    	if ( TweenAlpha_DamageEffect == null ) return;

        TweenAlpha_DamageEffect.duration = runTime;
        TweenAlpha_DamageEffect.enabled = true;
        // OnFinished is looked up by name on this component, so renaming it breaks the reset.
        TweenAlpha_DamageEffect.onFinished.Add(new EventDelegate(this, "OnFinished"));
    }

    public void OnFinished()
    {
        // Disables the tween and rewinds it so the next RunDamageEffect plays from the start.
        TweenAlpha_DamageEffect.enabled = false;
        TweenAlpha_DamageEffect.ResetToBeginning();
    }

    /// <summary>
    /// Prefab cache for the name-based Run; keys are names under Resources/Effects, and values are
    /// null for names that failed to load.
    /// </summary>
    public Dictionary<string, GameObject> EffectNameToPrefab = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds at most one looping effect per target; storing a new one destroys the old one.
    /// </summary>
    public Dictionary<Transform, GameObject> TargetToBuffEffect = new Dictionary<Transform, GameObject>();

    /// <summary>
    /// Fallback trail speed in units per second when a cast's speed is 0.01 or less; the path
    /// length is also divided by it for end-effect timing.
    /// </summary>
    public float Speed = 1;
    /// <summary>
    /// Inspector test hooks: setting DoRun or DoRemoveDebuff makes Update act once and clear the
    /// flag.
    /// </summary>
    public EffectParam TestEffectParam = null;
    public bool DoRun = false;
    public bool DoRemoveDebuff = false;
    private Vector3 myCurUpside = Vector3.up;
    public UnityEngine.Animation AnimSkillSequence = null;

    void Start()
    {

    }

    void Update()
    {
        if (DoRun)
        {
            // A copy is scheduled so the run's changes to the param don't alter the inspector
            // instance, and each test run starts with the start effect again.
            EffectParam theEffectParam = new EffectParam(TestEffectParam);

            StartCoroutine(SchedulingEffect(theEffectParam));

            DoRun = false;
        }
        else if (DoRemoveDebuff)
        {
            // Runs only on a frame where DoRun was not set; removes the looping effect stored for
            // the test target.
            DoRemoveDebuff = false;
            if (TestEffectParam != null && TestEffectParam.Target != null)
            {
                StartCoroutine(RemovingNonDestructableEffect(TestEffectParam.Target.transform));
            }
        }
    }
}
