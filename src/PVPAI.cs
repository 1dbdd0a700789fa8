/*
 * Plays a computer opponent that does not touch the rune board. Each turn it may fire a skill,
 * with a chance that grows as it attacks more often. Otherwise it picks a random rune type and
 * chain length, shows bolts flying at the player and applies damage. comIQ sets when skill use can
 * start and how fast its chance rises. count_toAttack, raised at the end of each attack, drives
 * both that chance and the heal spacing. teamData must be given through SetTeamData before any
 * skill lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVPAI : BaseAI {
	
	#region probability_Move
	/// <summary>
	/// Weights out of 100 for chain lengths 3 through 14 (1+1+3+3+5+10+20+20+20+8+5+4 = 100).
	/// </summary>
	private int[] probability_MoveLength;
	/// <summary>
	/// The current skill chance as a percentage. It only rises, is capped at 100 and is kept across
	/// turns.
	/// </summary>
	private int probability_useSkill;
	private int count_toAttack;
	#endregion
	
	#region IQ
	private int comIQ = 1;		// 0 : cant, 1 : normal, 2 : high
	private int increaseMin;
	private int increaseProportion; // 증분
	
	public int SetIQ{
		set{ comIQ = value; }
	}
	#endregion
	
	/// <summary>
	/// Holds the count_toAttack value at the last heal; 0 means no heal has been used yet.
	/// </summary>
	int usedHeal;
	/// <summary>
	/// Each of these effect types is tried once. Its flag is set even when the team has no skill of
	/// that type.
	/// </summary>
	bool usedUtility_stun;
	bool usedUtility_buff;
	bool usedUtility_debuff;
	HenchTeamData teamData;
	Hench hench;
	
	public HenchTeamData SetTeamData{
		set { teamData = value; }
	}
		
	public int BossdamageFactor = 1;
	readonly string PoolName = "RuneEffect";	
	
	public override void Start ()
	{
		base.Start ();
	}
	
	public override void Init ()
	{
		base.Init ();
		behaviorNumber = 1;
		
		count_toAttack = 0;
		probability_MoveLength = new int[12];
		probability_MoveLength[0] = 1; 
		probability_MoveLength[1] = 1; 
		probability_MoveLength[2] = 3; 
		probability_MoveLength[3] = 3;
		probability_MoveLength[4] = 5;
		probability_MoveLength[5] = 10;
		probability_MoveLength[6] = 20;
		probability_MoveLength[7] = 20;
		probability_MoveLength[8] = 20;
		probability_MoveLength[9] = 8;
		probability_MoveLength[10] = 5;
		probability_MoveLength[11] = 4;

		hench = GetComponent<Hench>();
	}
	
	public override void Play ()
	{
		
		IncreaseTurnCount();
		
		if(CanBehaviorCheck()){
			// Here the attack runs only when no skill was fired.
			if (!UseSkill()) {
				Behavior();
			}

		}else{
			NonBehavior();
		}
	}
	
	public override bool UseSkill ()
	{
		bool canUseSkill = CheckUseSkill();
		if(canUseSkill){
			canUseSkill = HenchUseSkill();
		}
		return canUseSkill;
	}
	
	public override void Behavior ()
	{
		HenchMove();
	}
		
	public void HenchMove(){
		int length = MoveLength();
		// Random.Range(1, 7) gives a rune type from 1 to 6. Boss encounters always use a length of
		// 10.
		int type = Random.Range(1, 7);
		
		if(TurnManager.Singleton.curEnemyKind == EncounterData.BossKind.BOSS1 || TurnManager.Singleton.curEnemyKind== EncounterData.BossKind.BOSS2 || TurnManager.Singleton.curEnemyKind ==  EncounterData.BossKind.WORLDBOSS){
			length = 10;
		}
		
		TurnManager.Singleton.PuzzleManager.IsCom = true;	
		
		StartCoroutine(PlayAttackEffect(type, length));
	}
	
	/// <summary>
	/// Walks the running sum of the weights. For example, rand 12 passes the sums 1, 2, 5 and 8 and
	/// stops at 13 (index 4), which gives length 7.
	/// </summary>
	int MoveLength () {
		int rand = Random.Range(0, 100);
		int pivot = 0;
		int result = 0;
		for(int i = 0; i < probability_MoveLength.Length; i ++) {
			pivot += probability_MoveLength[i];
			if ( rand < pivot ) {
				result = i+3;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Maps chain lengths 3..14 to a value; any other length logs a warning and returns 99.
	/// </summary>
	float DragRune(int runeCount){
		if(runeCount == 3){
			return 5.0f;
		}else if(runeCount == 4){
			return 5.0f;
		}else if(runeCount == 5){
			return 5.0f;
		}else if(runeCount == 6){
			return 6.0f;
		}else if(runeCount == 7){
			return 6.0f;
		}else if(runeCount == 8){
			return 7.0f;
		}else if(runeCount == 9){
			return 7.0f;
		}else if(runeCount == 10){
			return 8.0f;
		}else if(runeCount == 11){
			return 8.0f;
		}else if(runeCount == 12){
			return 9.0f;
		}else if(runeCount == 13){
			return 9.0f;
		}else if(runeCount == 14){
			return 10.0f;
		}
		Debug.LogWarning("[ HenchAI.cs / DragRune() ] Out of Range runeCount");
		return 99;
		
	}
	
	
	/// <summary>
	/// IQ 0 never uses a skill. IQ 1 waits for 7 attacks and adds 10 to the chance on every second
	/// attack; IQ 2 waits for 5 and adds 20. At normal IQ, for example, attack counts 7, 8 and 9
	/// give chances of 10, 10 and 20 percent. Any other IQ skips the wait and reuses the last
	/// settings, which are zero at first.
	/// </summary>
	bool CheckUseSkill(){
		if(comIQ == 0){				// cant
			return false;
			
		}else if(comIQ == 1){		// normal
			increaseMin = 7;
			increaseProportion = 10;
			if(count_toAttack < increaseMin){
				return false;
			}
		}else if(comIQ == 2){		// high
			increaseMin = 5;
			increaseProportion = 20;
			if(count_toAttack < increaseMin){
				return false;
			}
		}
		bool result = false;

		if((count_toAttack - increaseMin) % 2 == 0) {
			probability_useSkill += increaseProportion;
			if(probability_useSkill > 100) {
				probability_useSkill = 100;
			}
		}
		
		int rand = Random.Range(0, 100);
		if(rand < probability_useSkill)
		{
			result = true;	
		}

		return result;
	}
	
	bool HenchUseSkill() {
		Hench com = GetComponent<Hench>();
		
		int order = CheckToUseSkill(com);
		if(order != -1) {
			return com.SkillList[order].SelectSkill( true );
		} else {
			return false;
		}
		
	}
	
	/// <summary>
	/// If the team has a heal skill, only healing is considered. It is used below 50% HP when no
	/// heal has been used yet or more than 2 attacks have passed; for example, usedHeal 4 and count
	/// 7 gives 3 &gt; 2. Without a heal skill, stun, buff and debuff are each tried once, and after
	/// that physical damage is picked every time.
	/// </summary>
	int CheckToUseSkill(Hench comHench) {
		int order;
		order = HasSkill(SkillData.EffectType.HEALING);
		
		if(order != -1) {
			if ( (float)comHench.GetHp() / comHench.baseHp < .5f ) {
				if( usedHeal == 0 || count_toAttack - usedHeal > 2 ) {
					usedHeal = count_toAttack;
					return order;
				}
			}
		} else {
			if( !usedUtility_stun ) {
				usedUtility_stun = true;
				order = HasSkill(SkillData.EffectType.STUN);
				if( order != -1 ) {
					return order;
				}
			}
			
			if( !usedUtility_buff ) {
				usedUtility_buff = true;
				order = HasSkill(SkillData.EffectType.BUFF);
				if( order != -1 ) {
					return order;
				}
			}
			
			if( !usedUtility_debuff ) {
				usedUtility_debuff = true;
				order = HasSkill(SkillData.EffectType.DEBUFF);
				if( order != -1 ) {
					return order;
				}
			}
			
			order = HasSkill(SkillData.EffectType.PHYSICAL_DAMAGE);
			
			if(order != -1) {
				return order;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Looks only at the first three slots and stops at the first empty one.
	/// </summary>
	int HasSkill(SkillData.EffectType skillType) {
		for(int i = 0; i < 3; i ++) {
			if (teamData.GetSkill(i) == null)
				break;
			
			if(teamData.GetSkill(i).Effect == skillType) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Finds the enemy's unarmed attack clip under the "MM2_" prefix, then under "mm2_", and
	/// divides its length by the player monster's AniSpeed to time the bolts. It then spawns
	/// moveLength pooled bolts, waits for them to land and applies the damage.
	/// </summary>
	IEnumerator PlayAttackEffect(int attackType, int moveLength ) {
		if(TurnManager.Singleton != null)
		{
		   while(TurnManager.Singleton.isWaitingForHPbar || TurnManager.Singleton.isWaitingForHPbar_Enemy)
			   yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForEndOfFrame();
		
		
		string firstName = "MM2_";
		string firstName2 = "mm2_";
		
		string id = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponentInChildren<MonsterAnimation>().gameObject.name;
		string name = firstName + id + "_ski_attackunarmed";
		AnimationClip aniClip = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponentInChildren<Animation>().GetClip(name);
		
		if(aniClip == null)
		{
			name = firstName2 + id + "_ski_attackunarmed";
			aniClip = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponentInChildren<Animation>().GetClip(name);
		}
		
		float length = aniClip.length;
		length = length / TurnManager.Singleton.Create_henches_playerTeam[0].GetComponentInChildren<MonsterAnimation>().AniSpeed;

		//aniClip사용, default speed : 1값을 조정하여 animation clip의 길이값을 미리 받아옴
		Random.seed = System.Environment.TickCount;
		
		// The waits grow with the bolt index: with length 4, the delay is 0.05 and the waits are
		// 0, 0.05, 0.1 and 0.15 s. Each bolt flies for the clip time minus 0.2.
		float delay = 0.2f / moveLength;
		length -= 0.2f;
		
		for(int i = 0; i < moveLength; i ++) {
			yield return new WaitForSeconds(delay*i);
			GameObject bolt = ((Transform)PathologicalGames.PoolManager.Pools[PoolName].Spawn(PuzzleEffectManager.Singleton.getRuneBoltResourceToString((SkillData.RuneType)attackType))).gameObject;
			bolt.transform.parent = TurnManager.Singleton.ManagerEffect.transform;
			bolt.transform.localScale = new Vector3(-4,5,10);
			bolt.transform.localEulerAngles = new Vector3(0,0,0);
			bolt.transform.position = TurnManager.Singleton.EffectPointToEnemy.transform.position;
			NGUITools.SetLayer(bolt, bolt.transform.parent.gameObject.layer);
					
			bolt.GetComponent<MoveRune>().Move(TurnManager.Singleton.EffectPointToPlayer.transform.position, Random.Range(0,6), length, true, true);
			
		}
		// The 0.2 s is added back so the damage lands after the bolts have arrived.
		length = length + 0.2f;
		
		yield return new WaitForSeconds(length);
		
		int damage = 0;
		// Normal enemies scale damage by chain length and rune type. Bosses use the attack stat
		// times BossdamageFactor, and any other kind starts from 0.
		if( TurnManager.Singleton.curEnemyKind == EncounterData.BossKind.NONE ) {
			damage = TurnManager.Singleton.calculateDamage(hench, moveLength, attackType);
		} else if(TurnManager.Singleton.curEnemyKind == EncounterData.BossKind.BOSS1 || TurnManager.Singleton.curEnemyKind== EncounterData.BossKind.BOSS2 || TurnManager.Singleton.curEnemyKind ==  EncounterData.BossKind.WORLDBOSS) {
			if(TurnManager.Singleton != null)
			{
				damage = TurnManager.Singleton.Attack(hench.att, BossdamageFactor);
			}
		}
	
		if(TurnManager.Singleton != null)
		{
			TurnManager.Singleton.PuzzleManager.curCalculateRuneType = (SkillData.RuneType)attackType;
			damage = hench.SetBuffDamage(damage);
		}else{
			damage = hench.SetBuffDamage(damage);
		}
		
		// The player's HP is reduced with the enemy's damage factor. The shown number is damage ×
		// factor, truncated to an int.
		float DMGFactor = TurnManager.Singleton.Hench_enemy.GetDamageFactor;
		TurnManager.Singleton.Hench_player.setHp(damage,DMGFactor);
		
		TurnManager.Singleton.DisPlayHP_First(CurTurn.Player, (int)(damage*DMGFactor));		
		
		TurnManager.Singleton.Hench_player.SetDamage(damage, false, true);
		
		yield return new WaitForEndOfFrame();
		count_toAttack ++;	// 때린 횟수 증가
		
	}
	
}
