/*
 * Represents one board cell: its grid coordinates, type and kind, its icon sprites, and the tweens
 * and effects tied to it. SetRune and MoveRune write Pos and the object name. iTween then calls
 * MoveEnd, which plays a bounce and clears IsMoving half a second later. Deleting a regular rune
 * calls the wild delegate, plays a pop or explosion effect, may fire a bolt toward the opposing
 * team timed to its first monster's attack clip, and destroys the object. Obstacle deletion only
 * lowers hit points. Child effects are driven through PuzzleSpriteAnimation, whose Update reads
 * IsFlash and IsWillBeBomb-related flags set here.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
public class Rune : MonoBehaviour
{
	/// <summary>
	/// Set from outside; SetDeleteBomb runs it as a coroutine, passing the combo index.
	/// </summary>
	public delegate IEnumerator DeleteBomb( int combocount = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false );
	public DeleteBomb DelegateBombDelete;
	/// <summary>
	/// Called by DeleteRune and myDeleteRune before the effect plays, with the same flags.
	/// </summary>
	public delegate void DeleteWild( int delay = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false );
	public DeleteWild DelegateWildDelete;
	public bool IsMoving;
	public int PosX;
	public int PosY;


	public Vector3 Pos;
	/// <summary>
	/// Cast to and from SkillData.RuneType, and compared with the player's HenchType in Start.
	/// </summary>
	public int Type;
	public enum KINDTYPE {RUNE, WILDRUNE, BOMB, OBSTACLERUNE};
	public enum PERMISSION {INVALID, PLAYER, ENEMY, BOTH};
	public KINDTYPE kindType = KINDTYPE.RUNE;
	public bool IsBomb = false;
	public bool IsWild = false;
	public UISprite Sprt_type;
	public UISprite Sprt_hide;
	public UISprite Sprt_boss;
	public Object[] ExplosionEffect;
	public GameObject GlowEffect;
	public GameObject BombExplosionEffect;
	public GameObject bombBeEffect;


	public BOMB BombType = BOMB.INVALID;

	public Collider BoxCollider;
	public GameObject shieldobj;
	public Rune ByBomb;
	/// <summary>
	/// Picks the bomb explosion branch and the larger 60 scale in PlayEffect; an obstacle that
	/// survives a hit clears it.
	/// </summary>
	public bool ExplosionByBomb = false;
	public bool bySkill = false;
	public BaseSkill.SKILLRUNEEFFECT skillKind;
	public SkillData.RuneType mRuneType = SkillData.RuneType.INVALID;
	public SkillData.RuneType mLastRuneType = SkillData.RuneType.INVALID;
	/// <summary>
	/// Read by the PuzzleSpriteAnimation children, which hide their sprite while this is false
	/// unless they are marking a rune that will become a bomb.
	/// </summary>
	public bool IsFlash = false;
	public bool IsWillBeBomb = false;

	readonly float RuneWidth = 85.0f;

	readonly string PoolName = "RuneEffect";

	public Animation bounceAni = null;

	public int nRuneChainCount = 0;

	/// <summary>
	/// True while ChangingEffect has the icon hidden.
	/// </summary>
	bool isChanging = false;


	void Start ()
	{
		IsMoving = false;
		Sprt_hide.enabled = false;

		// A rune flashes when its type matches the player's hench type, but bombs and wild runes
		// never do.
		if (TurnManager.Singleton != null && (int)TurnManager.Singleton.Hench_player.HenchType == Type && 
			kindType != KINDTYPE.BOMB && kindType != KINDTYPE.WILDRUNE) {
			IsFlash = true;
		}

		bounceAni = GetComponentInChildren<Animation>();

		nRuneChainCount = 0;

	}
	public void SetRune (Vector3 _pos, int _x, int _y, int _type)
	{
		Pos = _pos;
		PosX = _x;
		PosY = _y;
		
		SetType (_type);
		
		transform.localPosition = Pos;
	}
	
	public void SetRune (int _x, int _y)
	{
		// Cells are spaced 85 apart, offset by 212.5 so that columns 0 to 5 sit symmetrically
		// around zero. Example: x 0 gives -212.5, x 2 gives -42.5, and x 5 gives 212.5.
		Pos = new Vector3 (_x * RuneWidth - (RuneWidth * 2 + RuneWidth / 2), _y * RuneWidth - (RuneWidth * 2 + RuneWidth / 2));
		PosX = _x;
		PosY = _y;
		name = PosX + ", " + PosY;
		
		transform.localPosition = Pos;
	}
	
	public void SetType (int _type)
	{
		Type = _type;

		// The event rune gets its own icon and an always-on flash with a distinct frame prefix.
		if (Type == (int)SkillData.RuneType.EVENT) {
			
			mRuneType = SkillData.RuneType.EVENT;
			mLastRuneType = mRuneType;

			Sprt_type.spriteName = "icon_specialRune_active";

			IsFlash = true;
			GlowEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "specialRune_flash";
		} else {
			
			mRuneType = (SkillData.RuneType)Type;
			mLastRuneType = mRuneType;
			
			// IsFlash is left as it is for regular types.
			Sprt_type.spriteName = PuzzleEffectManager.getRuneSpriteName(mRuneType);
		}
		
	}


	/// <summary>
	/// mLastRuneType is left unchanged, so ChangeFromRuneToWild can later restore the type set by
	/// SetType.
	/// </summary>
	public void ChangeFromWildToRune(int type)
	{
		Type = type;

		mRuneType = (SkillData.RuneType)type;
		
		Sprt_type.spriteName = PuzzleEffectManager.getRuneSpriteName((SkillData.RuneType)type);

	}

	public void ChangeFromRuneToWild()
	{
		if (this.gameObject == null) {
			return;
		}

		// Restores the type recorded by SetType, then reapplies the wild state through SetWild
		// with its second argument set to true.
		Type = (int)mLastRuneType;

		mRuneType = mLastRuneType;
		
		Sprt_type.spriteName = PuzzleEffectManager.getRuneSpriteName(mLastRuneType);
		
		Wild wild = this.gameObject.GetComponent<Wild>();
		
		if(wild != null)
			wild.SetWild(wild.WildPermission, true);

	}


	public void RuneAppearEffect()
	{
		// Restarts the transition. If an earlier run was stopped while the icon was hidden, the
		// icon is shown again first so the new run's enabled check passes.
		StopCoroutine("ChangingEffect");
		if (isChanging) {
			Sprt_type.enabled = true;
			isChanging = false;
		}
		StartCoroutine("ChangingEffect");
	}

	IEnumerator ChangingEffect()
	{
		// 숨기는 이팩트 준비
		if (!Sprt_type.enabled) {
			// When the icon is already hidden, for example by WillBeBomb, no transition plays.
			yield break;
		}

		// IsFlash must be true or the effect's PuzzleSpriteAnimation would hide itself on its next
		// Update.
		IsFlash = true;
		isChanging = true;
		Sprt_type.enabled = false;

		PuzzleSpriteAnimation spriteAnimation = BombExplosionEffect.GetComponent<PuzzleSpriteAnimation>();
		
		// The namePrefix setter rebuilds the list and forces Loop back to true, so loop is turned
		// off only after it. Reset then sets the effect active at frame 0.
		spriteAnimation.IsBombExplosionEffect = true;
		spriteAnimation.namePrefix = "runeTransition";
		spriteAnimation.SetDelay = 0.1f;
		spriteAnimation.loop = false;
		spriteAnimation.Reset ();

		BombExplosionEffect.gameObject.SetActive(true);

		// Polls every 0.1s until the single pass ends and the animation turns inactive.
		while (spriteAnimation.isPlaying) {
			yield return new WaitForSeconds(0.1f);		
		}
	
		isChanging = false;
		if (!spriteAnimation.isPlaying) {
			Sprt_type.enabled = true;		
		}

		yield break;
	}



	/// <summary>
	/// Removes any TweenScale from the icon and tweens it back to full scale.
	/// </summary>
	void StopTweenEffect()
	{
		TweenScale tween = null;
		tween = Sprt_type.gameObject.GetComponent<TweenScale>();
		Destroy(tween);
		ResetScale();
	}
	
	/// <summary>
	/// Plain and obstacle runes keep INVALID and so accept any side. Wild runes and bombs use their
	/// component's permission, where BOTH also matches either side. Example: a PLAYER bomb checked
	/// against ENEMY returns false.
	/// </summary>
	public bool IsPermission(Rune.PERMISSION checkPermission)
	{
		Rune.PERMISSION tempPermission = Rune.PERMISSION.INVALID;
		
		if(kindType == Rune.KINDTYPE.WILDRUNE) 
			tempPermission = GetComponent<Wild>().WildPermission;
		else if(kindType == Rune.KINDTYPE.BOMB)
			tempPermission = GetComponent<Bomb>().BombPermission;
		
		if(checkPermission == tempPermission) return true;
		
		if(tempPermission == Rune.PERMISSION.BOTH) return true;
		if(tempPermission == Rune.PERMISSION.INVALID) return true;
		
		return false;
	}
	
	public void SetSelect ()
	{
		MasterAudio.PlaySound("Rune_Drag");
		// The collider stays off for the 0.1s tween, until the ScaleEnd callback on this object
		// turns it back on.
		BoxCollider.enabled = false;
		Vector3 temp = new Vector3(0.8f,0.8f,1.0f);
		iTween.ScaleTo(Sprt_type.gameObject, iTween.Hash("islocal",true, "x", temp.x, "y", temp.y, "easetype", iTween.EaseType.linear, "time", 0.1f, "onComplete", "ScaleEnd", "oncompletetarget", gameObject));
	}
	
	public void SetCancel ()
	{
		MasterAudio.PlaySound("Rune_Drag");	//재활용..ㅠㅠ
		BoxCollider.enabled = false;
		Vector3 temp = new Vector3(1.0f,1.0f,1.0f);
		iTween.ScaleTo(Sprt_type.gameObject, iTween.Hash("islocal",true, "x", temp.x, "y", temp.y, "easetype", iTween.EaseType.linear, "time", 0.1f, "onComplete", "ScaleEnd", "oncompletetarget", gameObject));
	}

	public void ResetScale()
	{
		BoxCollider.enabled = false;
		Vector3 temp = new Vector3(1.0f,1.0f,1.0f);
		iTween.ScaleTo(Sprt_type.gameObject, iTween.Hash("islocal",true, "x", temp.x, "y", temp.y, "easetype", iTween.EaseType.linear, "time", 0.1f, "onComplete", "ScaleEnd", "oncompletetarget", gameObject));
	}
	
	void ScaleEnd ()
	{
		BoxCollider.enabled = true;
	}
	
	public void SetHide ()
	{
		Sprt_hide.enabled = true;
	}
	
	public void SetShow ()
	{
		Sprt_hide.enabled = false;
	}
	
	public void EnableBoxCollider (bool _enable)
	{
		if (_enable) {
			BoxCollider.enabled = true;
		} else {
			BoxCollider.enabled = false;
		}
	}
	
	public void MoveRune (Vector3 _pos, int _y)
	{
		// Unity's overloaded equality makes this true once the object has been destroyed.
		if (this == null) {
			return;
		}

		// The number of rows fallen, positive when the rune moves to a lower row index.
		int count = PosY - _y;

		Pos = _pos;
		
		Vector3 desPos = new Vector3 (Pos.x, Pos.y, Pos.z);
		
		PosY = _y;
		
		name = PosX + ", " + PosY;
		
		IsMoving = true;
		
		float time = 0.0f;
		// Fall time is a per-row rate times the rows fallen, and the rate grows by 0.01s per
		// destination row, from 0.07 at row 0 to 0.12 at row 5. Example: falling from row 4 to row
		// 1 gives count 3 and 0.08 * 3 = 0.24s. Other rows start no tween, so MoveEnd is not
		// called for them.
		switch (_y) {
		case 0:
			time = 0.07f * count;
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", desPos.y, "easetype", iTween.EaseType.easeInQuad, "time", time, "onComplete", "MoveEnd"));
			break;
		case 1:
			time = 0.08f * count;
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", desPos.y, "easetype", iTween.EaseType.easeInQuad, "time", time, "onComplete", "MoveEnd"));
			break;
		case 2:
			time = 0.09f * count;
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", desPos.y, "easetype", iTween.EaseType.easeInQuad, "time", time, "onComplete", "MoveEnd"));
			break;
		case 3:
			time = 0.10f * count;
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", desPos.y, "easetype", iTween.EaseType.easeInQuad, "time", time, "onComplete", "MoveEnd"));
			break;
		case 4:
			time = 0.11f * count;
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", desPos.y, "easetype", iTween.EaseType.easeInQuad, "time", time, "onComplete", "MoveEnd"));
			break;
		case 5:
			time = 0.12f * count;
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "y", desPos.y, "easetype", iTween.EaseType.easeInQuad, "time", time, "onComplete", "MoveEnd"));
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Tweens to the Pos already stored, on both axes with bounce easing.
	/// </summary>
	public void MoveRune ()
	{
		name = PosX + ", " + PosY;
		
		IsMoving = true;
		
		iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "x", Pos.x, "y", Pos.y, "easetype", iTween.EaseType.easeOutBounce, "time", 0.25f, "onComplete", "MoveEnd"));
	}
	
	void MoveEnd ()
	{
		StartCoroutine (IEnumMoveEnd ());
	}
	
	/// <summary>
	/// IsMoving stays true through the bounce and an extra half second, so checks on it span the
	/// landing.
	/// </summary>
	IEnumerator IEnumMoveEnd ()
	{
		if (bounceAni != null) {
			bounceAni.Play ();
		}
		yield return new WaitForSeconds(0.5f);
		IsMoving = false;
	}
	

	public void MoveRuneToTarget(bool isCom = false, bool isRuneEffect = false)
	{
		Sprt_type.alpha = 0.8f;

		if (this == null) {
			return;		
		}

		if (this.gameObject == null) {
			return;
		}
		MoveRune moveRune = GetComponentInChildren<MoveRune>();
		// The bolt is spawned from the "RuneEffect" pool using a resource name chosen by type.
		GameObject effectGameObject = PathologicalGames.PoolManager.Pools[PoolName].Spawn(PuzzleEffectManager.Singleton.getRuneBoltResourceToString((SkillData.RuneType)Type)).gameObject;
		
		effectGameObject.GetComponent<MoveRune>().preParent = effectGameObject.transform.parent; //원상복귀를 위해 부모를 등록해준다.
		
		// The bolt is moved under the turn manager's effect object with a fixed scale and
		// rotation, placed at the MoveRune child, and given the new parent's layer so it renders
		// with it.
		effectGameObject.transform.parent = TurnManager.Singleton.ManagerEffect.transform;
		effectGameObject.transform.localScale = new Vector3(-4.0f, 5.0f, 10.0f);
		effectGameObject.transform.localEulerAngles = new Vector3(0.0f,0.0f, 0.0f);
		
		effectGameObject.transform.position = moveRune.transform.position;
		NGUITools.SetLayer(effectGameObject,effectGameObject.transform.parent.gameObject.layer);


		if (TurnManager.Singleton != null) {
		
			TurnManager.Singleton.PuzzleManager.RuneBoltList.Add( effectGameObject );

		}


		
		// Player bolts fly to EffectPointToEnemy, timed by the player team's first monster.
		// Computer bolts fly to EffectPointToPlayer, timed by the enemy team's first monster.
		if (!isCom) {	

			if( TurnManager.Singleton != null && TurnManager.Singleton.Create_henches_playerTeam[0] != null ) {
			
				string monsterName = TurnManager.Singleton.Create_henches_playerTeam[0].GetComponentInChildren<MonsterAnimation>().gameObject.name;
				// The clip name is tried with the "MM2_" prefix first, then with the lowercase
				// one.
				string animName = "MM2_" + monsterName + "_ski_attackunarmed";

				Animation anim = TurnManager.Singleton.Create_henches_playerTeam[0].GetComponentInChildren<Animation>();
				
				if (anim.GetClip(animName) == null) {
					animName = "mm2_" + monsterName + "_ski_attackunarmed";
				}

				AnimationClip clip = TurnManager.Singleton.Create_henches_playerTeam[0].GetComponentInChildren<Animation>().GetClip(animName);
				// Example: a 1.2s clip at AniSpeed 2 gives the bolt 0.6s.
				float fAnimTime = clip.length;
				fAnimTime = fAnimTime / TurnManager.Singleton.Create_henches_playerTeam [0].GetComponentInChildren<MonsterAnimation> ().AniSpeed;//애니메이션 속도가 적용돼서 나온값으로 바꾼다.
				
				effectGameObject.GetComponent<MoveRune>().Move(TurnManager.Singleton.EffectPointToEnemy.transform.position,PosY, fAnimTime, isCom, isRuneEffect);
			}
		}else {

			if( TurnManager.Singleton != null && TurnManager.Singleton.Create_henches_enemyTeam[0] != null ) {
				
				string monsterName = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponentInChildren<MonsterAnimation>().gameObject.name;
				string animName = "MM2_" + monsterName + "_ski_attackunarmed";
				
				Animation anim = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponentInChildren<Animation>();
				
				if (anim.GetClip(animName) == null) {
					animName = "mm2_" + monsterName + "_ski_attackunarmed";
				}
				
				AnimationClip clip = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponentInChildren<Animation>().GetClip(animName);
				float fAnimTime = clip.length;
				fAnimTime = fAnimTime / TurnManager.Singleton.Create_henches_enemyTeam [0].GetComponentInChildren<MonsterAnimation> ().AniSpeed;//애니메이션 속도가 적용돼서 나온값으로 바꾼다.
				
				effectGameObject.GetComponent<MoveRune>().Move(TurnManager.Singleton.EffectPointToPlayer.transform.position, PosY, fAnimTime, isCom, isRuneEffect);
			}
		}
	}
	
	/// <summary>
	/// Same steps as myDeleteRune, wrapped as a coroutine that finishes in its first step; delay is
	/// only passed on to the wild delegate.
	/// </summary>
	public IEnumerator DeleteRune (int delay = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false, bool isBolt = true)
	{
		if (this == null) {
			yield break;		
		}
				
		if(DelegateWildDelete != null && this.gameObject != null) {
			DelegateWildDelete( delay, isChainBomb, isCom, isRuneEffect );
		}

		PlayEffect(isChainBomb, isCom, isRuneEffect, isBolt);

		if(this != null && this.gameObject != null)
			Destroy(this.gameObject);

		yield break;
	}

	public void myDeleteRune (int delay = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false, bool isBolt = true)
	{
		if (this == null) {
			return;		
		}
				
		if(DelegateWildDelete != null && this.gameObject != null) {
			DelegateWildDelete( delay, isChainBomb, isCom, isRuneEffect );
		}

		PlayEffect(isChainBomb, isCom, isRuneEffect, isBolt);
		
		if(this != null && this.gameObject != null)
			Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Only lowers hit points, one per call; unlike myDeleteObstacleRune it has no chained-obstacle
	/// rule and never destroys the object.
	/// </summary>
	public IEnumerator DeleteobstacleRune (int delay = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false, bool isBolt = true)
	{
		if (this == null) {
			yield break;		
		}		

		if( GetComponent<BaseObstacleRune>() != null && GetComponent<BaseObstacleRune>().runeHp > 0 )
		{
			GetComponent<BaseObstacleRune>().runeHp--;
			
			// A surviving obstacle falls back to the rune-pop branch of PlayEffect.
			if(GetComponent<BaseObstacleRune>().runeHp > 0) ExplosionByBomb = false;
		}
		else
		{
			yield break;		
		}

		yield break;	
	}

	public void myDeleteObstacleRune (int delay = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false, bool isBolt = true)
	{
		if (this == null) {
			return;		
		}

		BaseObstacleRune obstacleRune = GetComponent<BaseObstacleRune>();
		// Example: a plain obstacle with hp 3 drops to 2 and clears the bomb flag, while one with
		// hp 1 drops to 0 and keeps it. At hp 0 nothing changes.
		if(  obstacleRune != null && obstacleRune.runeHp > 0 )
		{
			// A chained obstacle is emptied by any single hit.
			if(obstacleRune.obstacleRuneType == SkillData.RuneType.RUNETYPE_CHAINED)
			{
				obstacleRune.runeHp = 0;
			}
			else
			{
				obstacleRune.runeHp--;
			}



			if(obstacleRune.runeHp > 0) ExplosionByBomb = false;


		}
		else
		{
			return;		
		}
	}


	
	public IEnumerator SetDeleteBomb ( bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false)
	{
		if (this == null) {
			yield break;		
		}
		
		if(DelegateBombDelete != null && this.gameObject != null) {
			
			int combo = 0;
			
			if(TurnManager.Singleton != null)
			{
				// Post-increment: this bomb gets the current combo number and the counter moves on
				// to the next.
				combo = TurnManager.Singleton.PuzzleManager.CurTrunCombo++;
			}
			
			// Waits until the bomb's own deletion coroutine has finished.
			yield return StartCoroutine(DelegateBombDelete( combo, isChainBomb, isCom, isRuneEffect));
		}
		
		yield break;
	}
	
	public delegate float RazerEffectDelegate();


	public void PlayEffect (bool isBombs = false, bool isCom = false, bool isRuneEffect = false, bool isBolt = true)
	{
		GameObject temp = null;
		Object effectObj = null;
		
		// Effects are chosen in this order: a skill effect (its flag is cleared after use), then a
		// pop by rune type, then an explosion by BombType. The explosion becomes a coin explosion
		// while the last-bomb play is on.
		if( bySkill)
		{
			MasterAudio.PlaySound("Rune_Pop");
			effectObj = PuzzleEffectManager.Singleton.getRuneSkillEffectResource(skillKind);
			temp = Instantiate(effectObj) as GameObject;
			bySkill = false;
		}
		else if (!ExplosionByBomb)
		{
			MasterAudio.PlaySound("Rune_Pop");
			effectObj = PuzzleEffectManager.Singleton.getRuneEffectResource((SkillData.RuneType)Type);
			temp = Instantiate(effectObj) as GameObject;
		}
		else
		{
			MasterAudio.PlaySound("Bomb_Hit");

			effectObj = PuzzleEffectManager.Singleton.getExplosionResource(BombType);

			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager.IsPlayLastBomb)
			{
				effectObj = PuzzleEffectManager.Singleton.getCoinExplosionResource();
			}

			temp = Instantiate(effectObj) as GameObject;

		}

		if (temp == null) {

			Debug.Log ("Effect Null");
			return;
		}

		temp.SetActive (true);
		// The effect is parented under the scene object found by that name and takes its layer.
		temp.transform.parent = (GameObject.Find ("BoardEffectParent") as GameObject).transform;
		
		NGUITools.SetLayer(temp,temp.transform.parent.gameObject.layer);
		
		// Each column left of column 5 shifts the effect 4 units further left. Example: PosX 0
		// gives Pos.x - 20, and PosX 5 gives no shift.
		temp.transform.localPosition = new Vector3 (Pos.x - 4.0f * (5-PosX), Pos.y, Pos.z);
		
		// Regular pops launch a bolt whenever a turn manager exists and isBolt is set. Runes hit
		// by a bomb skip the bolt during the last-bomb play.
		if (!ExplosionByBomb) {
			if (TurnManager.Singleton != null && isBolt == true) {
				MoveRuneToTarget (isCom, isRuneEffect);
			}


			temp.transform.localScale = new Vector3 (40.0f, 40.0f, 40.0f);
		} else {
			if (TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager.IsPlayLastBomb == false && isBolt == true) {
				MoveRuneToTarget (isCom, isRuneEffect);
			}

			temp.transform.localScale = new Vector3 (60.0f, 60.0f, 60.0f);
		}
		
		// The effect instance is destroyed after the lifetime EffectManager reports for it.
		float fEffectTime = EffectManager.GetEffectLifeTime(temp);
		
		if(temp != null)
			Destroy(temp, fEffectTime);
	}
	
	/// <summary>
	/// Converts a plain or obstacle rune into a level-1 chain bomb, based on another bomb's
	/// position. Sharing x with a different y adds BombRow; sharing y with a different x adds
	/// BombColumn. The same cell, or no shared coordinate, adds nothing. In the puzzle game the
	/// permission follows the current turn; otherwise it is PLAYER.
	/// </summary>
	public void AddComponentForChain(int Bomb_PosX, int Bomb_PosY)
	{
		if(kindType != KINDTYPE.BOMB && kindType != KINDTYPE.WILDRUNE)
		{
			PERMISSION permission = PERMISSION.PLAYER;
			if(TurnManager.Singleton != null && TurnManager.Singleton.PuzzleManager != null && TurnManager.Singleton.PuzzleManager.CurGameKind == PuzzleManager.GAMEKIND.PUZZLEGAME )
				permission = TurnManager.Singleton.Turn == 0 ? PERMISSION.PLAYER : PERMISSION.ENEMY;
			
			if(Bomb_PosX == PosX && Bomb_PosY != PosY)
			{
				gameObject.AddComponent<BombRow>();
				gameObject.AddComponent<RuneChainBomb>();
				gameObject.GetComponent<Bomb>().SetBomb(BOMB_TYPE.ROW, BOMB_LEVEL.LEVEL1, permission, BOMB.INVALID, false);			
			}

			else if(Bomb_PosX != PosX && Bomb_PosY == PosY)
			{
				gameObject.AddComponent<BombColumn>();
				gameObject.AddComponent<RuneChainBomb>();
				gameObject.GetComponent<Bomb>().SetBomb(BOMB_TYPE.COLUMN, BOMB_LEVEL.LEVEL1, permission, BOMB.INVALID, false);
			}
		}
	}





	/// <summary>
	/// Hides the icon and plays the runeToBomb frames once on bombBeEffect. isWillBeBomb keeps that
	/// animation visible regardless of flash or hit state. loop is set after namePrefix because the
	/// rebuild turns looping back on.
	/// </summary>
	public void WillBeBomb()
	{
		if(kindType == KINDTYPE.BOMB || kindType == KINDTYPE.OBSTACLERUNE) return;
		
		IsWillBeBomb = true;
		
		Sprt_type.enabled = false;
		
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().isWillBeBomb = true;
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().Reset ();
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().IsBombExplosionEffect = true;
		
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "runeToBomb_00";
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().SetDelay = 0.1f;
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().loop = false;

		bombBeEffect.gameObject.SetActive(true);
	}
	
	public void CancleBeBomb()
	{
		// Only a rune that is currently marked is restored; otherwise the effect and icon are left
		// untouched.
		if(!IsWillBeBomb) return;
		
		IsWillBeBomb = false;
		
		bombBeEffect.GetComponent<PuzzleSpriteAnimation>().isWillBeBomb = false;
		
		bombBeEffect.gameObject.SetActive(false);
		
		Sprt_type.enabled = true;
	}
	
	
}
