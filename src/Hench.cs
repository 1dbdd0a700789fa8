/*
 * Holds the battle stats and hit points of a team's leading creature and applies damage, healing
 * and skill effects to it through the shared TurnManager. SetStats or SetStatsForWorldBoss must
 * run after SetPilot, since they refresh the HP display for that side. SetDamage routes each hit:
 * skills react, boss rates and play-mode damage totals are updated, HP changes and is displayed,
 * and a death coroutine runs when HP drops below 1. The death sequence plays a KO window and blink
 * effect, then asks TurnManager for the next wave. OnSpawned and OnDespawned record and restore
 * the object's name, parent and components so it can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hench : MonoBehaviour {
	public enum HenchState{
		NORMAL,
		BLOCKSKILL,
		STUN,
		THORN,
	}
	public HenchState curHenchState;
	public string HenchName;
	public string HenchID;
	public HenchData.HenchRarity Rarity;
	public int baseHp;
	public int att;
	public int spd;
	public int sa;
	private float myDamageFactor;	// 데미지의 보정값 리더몬에서 디펜스부스터의 경우 1보다 적게, 어택부스터의 경우 1보다 크게
    public float RPCBonus = 1f;
	private CurTurn hench_pilot;

	private int level;
	private int hp;
	
	private bool myIsLeader;
	
	private int myAttBySkill;
	private int myDefBySkill;
	private int mySABySkill;
	
	private int myDamageToApplyByAttack;
	private bool myDamageToApplyByAttackIsCritical;
	
	public SkillData.RuneType HenchType;
	/// <summary>
	/// Read through getRuneTypeBonus; nothing in this class changes it.
	/// </summary>
	private float RuneTypeBonus = 0.25f;

	public float getRuneTypeBonus
	{
		get{return RuneTypeBonus;}
	}
	public float GetDamageFactor{
		get{return myDamageFactor;}
	}
	
	// Create_henches_playerTeam에 등록된 허치켓들이 오브젝트 셋엑티브 되기전에 실행되 turnManager값이 널로들어가는 문제가 생겨 Awake에서 추적
	private TurnManager turnManager;
	void Awake(){
		GameObject tm = GameObject.Find("TurnManager");
		if(tm != null)
			turnManager = tm.GetComponent<TurnManager>();
		m_hasCritical = false;
	}

    void OnDestroy()
    {
        StopAllCoroutines();
    }
	
	// Use this for initialization
	void Start () {
		setAnimationCallBack();
	}
	
	/// <summary>
	/// Finds the TurnManager again when Awake did not, and records the name and parent that
	/// OnDespawned restores.
	/// </summary>
	void OnSpawned(){
		if(turnManager == null){
			GameObject tm = GameObject.Find("TurnManager");
			if(tm != null)
				turnManager = tm.GetComponent<TurnManager>();
		}
		
		AssetBundleManager.UpdateShader(this.gameObject);
		
		mySpawnName = this.name;
		myParentAtSpawned = this.transform.parent;
		
		if(GetComponentInChildren<BoxCollider>() != null)
			GetComponentInChildren<BoxCollider>().enabled = false;
		
		curHenchState = HenchState.NORMAL;
	}
	
	private string mySpawnName = string.Empty;
	private Transform myParentAtSpawned;
	/// <summary>
	/// Restores only when OnSpawned recorded a parent; removes the AI and TweenScale components,
	/// empties the skill list and re-enables every skinned mesh renderer.
	/// </summary>
	void OnDespawned(){
		if(myParentAtSpawned != null)
		{
			this.name = mySpawnName;
			this.transform.parent =myParentAtSpawned;
			this.transform.localPosition = Vector3.zero;
			this.transform.localScale = Vector3.one;
			this.transform.localEulerAngles = Vector3.zero;
            SkillList.Clear();

            PVEAI pveAI = GetComponent<PVEAI>();
            if (pveAI != null)
            {
                GameObject.Destroy(pveAI);
            }
            PVPAI pvpAI = GetComponent<PVPAI>();
            if (pvpAI != null)
            {
                GameObject.Destroy(pvpAI);
            }

            TweenScale tweenScaleScript = GetComponent<TweenScale>();
            if (tweenScaleScript != null)
            {
                GameObject.Destroy(tweenScaleScript);
            }

            SkinnedMeshRenderer[] allRenderer = this.GetComponentsInChildren<SkinnedMeshRenderer>();
            if(allRenderer != null)
                if (allRenderer.Length > 0)
                    for (int i = 0; i < allRenderer.Length; i++)
                        allRenderer[i].enabled = true;

			curHenchState = HenchState.NORMAL;
		}
	}
	
	public void SetPilot(CurTurn _pilot){
		hench_pilot = _pilot;
	}
	
	public CurTurn GetPilot(){
		return hench_pilot;
	}
	
	public void SetStats(HenchTeamData teamData, float hpFactor = 1f, float damageFactor = 1f){
		HenchUserData leader = teamData.GetMember (0);
		
		HenchName = leader.Name;
		HenchID = leader.HenchID;
		Rarity = leader.Rarity;
		level = leader.Level;
		// HP 1000 with hpFactor 0.5 gives 500; a result truncated to 0 becomes 1 so the creature
		// starts alive.
		hp = baseHp = (int)((float)teamData.HP*hpFactor);
		if(hp == 0)
			hp = baseHp = 1;
		att = teamData.Attack;
		spd = teamData.Speed;
		sa = teamData.Special;
		
		myDamageFactor = damageFactor;
		
		myIsLeader = true;
		HenchType = teamData.GetMember(0).RaceToRuneType;
		
		// Both display calls pass zero damage, so they only show the current HP.
		turnManager.DisplayHP(hench_pilot, 0);
		turnManager.DisPlayHP_First(hench_pilot, 0);
	}
	
	public void SetStats(HenchTeamData teamData, int hpDecrease, float hpFactor = 1f, float damageFactor = 1f){
		HenchUserData leader = teamData.GetMember (0);
		
		HenchName = leader.Name;
		HenchID = leader.HenchID;
		Rarity = leader.Rarity;
		level = leader.Level;
		hp = baseHp = (int)((float)teamData.HP*hpFactor);
		// baseHp stays at the full value: HP 1000, hpFactor 1 and hpDecrease 300 give baseHp 1000
		// and hp 700. This overload sets no minimum of 1.
		hp = hp - hpDecrease;
		
		att = teamData.Attack;
		spd = teamData.Speed;
		sa = teamData.Special;
		
		myDamageFactor = damageFactor;
		
		myIsLeader = true;
		HenchType = teamData.GetMember(0).RaceToRuneType;
		
		turnManager.DisplayHP(hench_pilot, 0);
		turnManager.DisPlayHP_First(hench_pilot, 0);
	}
	
	public void SetStatsForWorldBoss(HenchTeamData _teamData, int _maxHp, int _curHp){
		HenchUserData leader = _teamData.GetMember (0);
		
		HenchName = leader.Name;
		HenchID = leader.HenchID;
		Rarity = leader.Rarity;
		level = leader.Level;
		// Current and maximum HP come from the caller, and the damage factor is fixed at 1.
		hp = _curHp;
		baseHp = _maxHp;
		att = _teamData.Attack;
		spd = _teamData.Speed;
		sa = _teamData.Special;
		
		myDamageFactor = 1f;
		
		myIsLeader = true;
		HenchType = _teamData.GetMember(0).RaceToRuneType;
		
		turnManager.DisplayHP(hench_pilot, 0);
		turnManager.DisPlayHP_First(hench_pilot, 0);
	}
	
	public void InitHenchHP(){
		hp = baseHp;
	}
	
	public string GetName(){
		return HenchName;
	}
	
	public int GetLevel(){
		return level;
	}
	
	public int GetHp(){
		return hp;
	}
	
	public List<BaseSkill> SkillList;
	
	// 보드에 있는 맥스 뱀프 디버프, 상대 허치켓들의 대미지 감소 처리 하는 함수
	public int SetBuffDamage(int _damage, bool _forHealing = false, bool _fromBoard = false){
		// With no skills the damage passes unchanged, since the opponent is reached only through
		// SkillList[0].
		if(SkillList.Count == 0)
			return _damage;
		
		// Each skill takes the previous skill's output, so the order of SkillList decides the
		// result; this creature's skills run first, then the opponent's.
		int damage = _damage;
		
		// 발동한 허치켓이 데미지 버프 디버프 적용
		for(int i = 0; i < SkillList.Count; i++){
			damage = SkillList[i].ApplyBuffForDamage(damage, _fromBoard, this);
		}
		
		// The opponent is found through the first skill only.
		Hench opponentHench = SkillList[0].getOpponentHench();
		for(int i = 0; i < opponentHench.SkillList.Count; i++){
			damage = opponentHench.SkillList[i].ApplyBuffForDamage(damage, _fromBoard, this);
		}
		
		return damage;
	}
	
	private bool m_hasCritical;
	public int SetCriticalDamage(int _damageToApply, ref bool _hasCritical, bool _forHealing = false){
		int damageToApply = _damageToApply;
		
		// Healing reads this side's own critical flag and damage reads the opposing team's; a
		// pilot that is neither side keeps the previous m_hasCritical.
		if(_forHealing){
			if(this.hench_pilot == CurTurn.Player)
				m_hasCritical = TurnManager.Singleton.PlayerHenchTeam.HasCritical;
			else if(this.hench_pilot == CurTurn.Enemy){
				m_hasCritical = TurnManager.Singleton.EnemyHenchTeam.HasCritical;
			}
		}
		else{
			if(this.hench_pilot == CurTurn.Player)
				m_hasCritical = TurnManager.Singleton.EnemyHenchTeam.HasCritical;
			else if(this.hench_pilot == CurTurn.Enemy){
				m_hasCritical = TurnManager.Singleton.PlayerHenchTeam.HasCritical;
			}
		}
		
		_hasCritical = m_hasCritical;
		// A critical doubles the amount, 150 becoming 300; m_hasCritical is also read later by
		// SetDamage's board branch.
		if(m_hasCritical)
			damageToApply = damageToApply * 2;
		
		return damageToApply;
	}
	
	public void setHp(int _damageToApply, float _myDamageFactor){
		// The amount is scaled and truncated: hp 100, damage 40, factor 1.5 leaves 40. A negative
		// amount raises hp, capped at baseHp; hp never drops below 0.
		hp = hp - (int)((float)_damageToApply*(_myDamageFactor));
        
        if(hp > baseHp)
		{
			hp = baseHp;
		}
        else if(hp <= 0)
		{
			hp = 0;
		}
	}
	
	public void SetDamage(int damage, bool forHealing = false ,bool fromBoard = false, bool isReflectiionDamage = false){
		// Skills react to ordinary hits only; reflected damage and healing skip them.
		if(!isReflectiionDamage && !forHealing)
		{
			for(int i = 0; i < SkillList.Count; i++)
			{
				SkillList[i].ApplyDamageAtSameTime(damage, this);
			}
		}
		
		// Board hits change HP only through what DisplayHP does with the amount, since this branch
		// never calls setHp, and they are the only hits that end the turn here.
		if(fromBoard == true){	// 보드 공격
			if(TurnManager.Singleton != null && TurnManager.Singleton.Turn == CurTurn.Player){
				if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS){
					TurnManager.Singleton.PlayTotlaDamageForWorldBoss += damage;
				}
				if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE || TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL){
					TurnManager.Singleton.PlayToTalDamageForPVEandSpecial += damage;
				}
			}
			
			myDamageToApplyByAttack = damage;
			myDamageToApplyByAttackIsCritical = m_hasCritical;
			
			// The factor belongs to the creature whose turn it is, which is the attacker, not this
			// one.
			float myDamageFactor = 1f;
			
			if(TurnManager.Singleton.Turn == CurTurn.Player)
				myDamageFactor = TurnManager.Singleton.Hench_player.GetDamageFactor;
			else
				myDamageFactor = TurnManager.Singleton.Hench_enemy.GetDamageFactor;
			
				
			turnManager.DisplayHP(hench_pilot, (int)((float)myDamageToApplyByAttack*myDamageFactor), myDamageToApplyByAttackIsCritical);
			
			myDamageToApplyByAttack = 0;
			myDamageToApplyByAttackIsCritical = false;
			
			if(GetHp() < 1)
			{
                if (this != null && this.gameObject != null && this.gameObject.activeSelf)
				{
    				// Stopping first keeps a single death coroutine running; the activeSelf check
    				// is needed because Unity cannot start a coroutine on an inactive object.
    				StopCoroutine("IEnumDathAnimation");
    				StartCoroutine("IEnumDathAnimation");
                }
			}
			else
			{
				TurnOver();
			}
		}else{
			if(forHealing)
			{
				if(TurnManager.Singleton != null)
				{
					float myDamageFactor = 1f;
					
					if(TurnManager.Singleton.Turn == CurTurn.Player)
						myDamageFactor = TurnManager.Singleton.Hench_player.GetDamageFactor;
					else
						myDamageFactor = TurnManager.Singleton.Hench_enemy.GetDamageFactor;
					
					setHp(damage, myDamageFactor);
					
					turnManager.DisPlayHP_First(hench_pilot, (int)((float)damage*myDamageFactor));
					turnManager.DisplayHP(hench_pilot, (int)((float)damage*myDamageFactor));
				}
				else
				{
					setHp(damage, 1f);
					
					turnManager.DisPlayHP_First(hench_pilot, (int)(damage));
					turnManager.DisplayHP(hench_pilot, damage);
				}
				// Healing returns here, skipping the death check and the tutorial flag.
				return;
			}
			else
			{
				BossDamageRate bossDamageRate = null;
				// A BossDamageRate on the first enemy team object rescales skill damage before it
				// is totalled or applied.
				if(TurnManager.Singleton != null)
					bossDamageRate = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponent<BossDamageRate>();
				if(bossDamageRate != null)
					damage = (int)bossDamageRate.SkillDamage(damage);
				
				if(TurnManager.Singleton != null && TurnManager.Singleton.Turn == CurTurn.Player){
					if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS){
						TurnManager.Singleton.PlayTotlaDamageForWorldBoss += damage;
					}
					if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE || TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL){
						TurnManager.Singleton.PlayToTalDamageForPVEandSpecial += damage;
					}
				}
				
				if(TurnManager.Singleton != null)
				{
					float myDamageFactor = 1f;
					
					if(TurnManager.Singleton.Turn == CurTurn.Player)
						myDamageFactor = TurnManager.Singleton.Hench_player.GetDamageFactor;
					else
						myDamageFactor = TurnManager.Singleton.Hench_enemy.GetDamageFactor;
					
					setHp(damage, myDamageFactor);
					
					turnManager.DisPlayHP_First(hench_pilot, (int)((float)damage*myDamageFactor));
					turnManager.DisplayHP(hench_pilot, (int)((float)damage*myDamageFactor));
				}
				else
				{
					setHp(damage, 1f);
					
					turnManager.DisPlayHP_First(hench_pilot, (int)(damage));
					turnManager.DisplayHP(hench_pilot, damage);
				}
			}
			
			// Unlike the board branch, skill damage does not call TurnOver.
			if(GetHp() < 1)
			{
                if (this != null && this.gameObject != null && this.gameObject.activeSelf)
				{
				    StopCoroutine("IEnumDathAnimation");
				    StartCoroutine("IEnumDathAnimation");
                }
			}
			
			//튜토리얼 관련
			if(TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial)
			{
				TurnManager.Singleton.tutorialUtility.IsSkillEnd = true;
			}
		}
	}
	
	// 데미지를 가하거나 회복 시키고 턴을 마침(스킬이펙트 처리로 인해 애니메이션 처리 후 턴넘김)
	public void TurnOver(){
		// A pilot other than Player or Enemy is passed on unchanged.
		CurTurn nextTurn = GetPilot();
		if(nextTurn == CurTurn.Player){
			nextTurn = CurTurn.Enemy;
		}else if(nextTurn == CurTurn.Enemy){
			nextTurn = CurTurn.Player;
		}
		TurnManager.Singleton.TurnOver(nextTurn);
	}
	
	public int GetSA()
    {
		return sa;
	}
	
	public MonsterAnimation monsterAnimation;
	
	public void SetAnimation(ACTION action){
		if(monsterAnimation == null)
			return;
		
		monsterAnimation.setAnimation(action);
	}
	
	private void setAnimationCallBack(){
		if(monsterAnimation == null)
			return;
		
		monsterAnimation.setAnimationCallBack(ACTION.ATTACK, AttackAnimationCallBack);
		// Registered in Start, so animations played before Start run without these callbacks.
		monsterAnimation.setAnimationCallBack(ACTION.DEATH, DeathAnimationCallBack);
		monsterAnimation.setAnimationCallBack(ACTION.SKILL, SkillAnimationCallBack);
	}
	
	void AttackAnimationCallBack(){
		MasterAudio.PlaySound("Rune_Hit");
		SetAnimation(ACTION.STAND);
	}
	
	void DeathAnimationCallBack(){
		CurTurn tempTurn = GetPilot();
		TurnManager.Singleton.NextWave(tempTurn);
	}
	
	public IEnumerator IEnumDathAnimation(){
		if(TurnManager.Singleton == null)
			yield break;
		
		// Puzzle input stays blocked while the KO sequence runs; this coroutine never turns it
		// back on.
		TurnManager.Singleton.PuzzleManager.CanInput = false;
		
		// Polls every 0.1 s until both HP bars finish animating, so the KO window never appears
		// over a moving bar.
		while(TurnManager.Singleton.isWaitingForHPbar == true || TurnManager.Singleton.isWaitingForHPbar_Enemy == true){
			yield return new WaitForSeconds(0.1f);
		}

        TurnManager.Singleton.ManagerResult.windowKO.SetActive(true);
		
		Animation koAni = TurnManager.Singleton.ManagerResult.windowKO.GetComponentInChildren<Animation>();
		if(koAni != null)
		{
			while(koAni.isPlaying == true)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		TurnManager.Singleton.ManagerResult.windowKO.SetActive(false);
		
		int count = 0;
		CurTurn turn = GetPilot();
		GameObject[] teamData = turn == CurTurn.Player ? TurnManager.Singleton.Create_henches_playerTeam : TurnManager.Singleton.Create_henches_enemyTeam;
		Vector3[] originalScale = new Vector3[teamData.Length];
		for(int j = 0; j < teamData.Length; j++){
			if(teamData[j] == null)
				continue;
			originalScale[j] = teamData[j].transform.localScale;
		}
		// Ten toggles 0.08 s apart give about 0.8 s of blinking (five hide and show cycles); the
		// team ends at its original scale and is then hidden below.
		while(count < 10){
			for(int j = 0; j < teamData.Length; j++){
				if(teamData[j] == null)
					continue;
				if(teamData[j].transform.localScale == originalScale[j])
					teamData[j].transform.localScale = new Vector3(0f, 0f, 0f);
				else
					teamData[j].transform.localScale = originalScale[j];
			}
			count++;
			yield return new WaitForSeconds(0.08f);
		}
		yield return new WaitForEndOfFrame();
		for(int j = 0; j < teamData.Length; j++){
			if(teamData[j] == null)
				continue;
			teamData[j].transform.localScale = new Vector3(0f, 0f, 0f);
		}
		// CurWave is counted from 1, hence the -1 index; the reward item animation plays only when
		// an enemy dies on a reward wave in PVE or SPECIAL mode.
		if((TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE &&
		    TurnManager.Singleton.RewardWave[EncounterDataTable.Singleton.CurWave - 1] == true) ||
		   (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL &&
		    TurnManager.Singleton.RewardWave[SpecialEncounterDataTable.Singleton.CurWave - 1] == true)){
			if(turn == CurTurn.Enemy){
				TurnManager.Singleton.PlayeritemIcon.StartItemAnimation();
				while(!TurnManager.Singleton.PlayeritemIcon.getCompelete){
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
			}
		}
		// Starts the next wave for the side that died, only after every wait above.
		DeathAnimationCallBack();
		
		yield break;
	}
	
	void SkillAnimationCallBack(){
		SetAnimation(ACTION.STAND);
	}
	
	public void ProcessForStartTurn(){
		for(int i = 0; i < SkillList.Count; i++)
		{
			SkillList[i].ProcessForStartTurn();
			SkillList[i].ApplyBuffForBomb();	// 내 턴 시작 시 남은 폭탄 버프의 경우 데미지 이펙트와 함께 처리하기 위해 skill에서 run 함수 호출 처리
		}
	}
	
	public bool ProcessForEndTurn(){
		bool result = true;
		
		bool AllCurved = true;
			
		AllCurved = result;
		
		for(int i = 0; i < SkillList.Count; i++)
		{
		
			// Every skill still runs after one returns false; an empty list gives true.
			AllCurved =  SkillList[i].ProcessForEndTurn();
			if(AllCurved == false)
			{
				result = false;
			}
		}
		return result;
	}
}
