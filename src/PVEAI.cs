/*
 * Plays the computer opponent's turn on the rune board. A turn either fires a charged skill,
 * picked by a fixed priority of effect types, or drags a chain of matching runes. SearchWay starts
 * from each ordinary rune and runs a depth-first search (SearchWayFromPos) that records chains of
 * three or more linked cells into per-type lists of Case. SortEachtWays ranks all chains by a
 * bomb-weighted score and keeps the top AILevel of them. ChoiceWay picks one of those at random,
 * or takes a tutorial path, and Drag feeds its runes to PuzzleManager.GameInput. The usedSkill
 * flags persist across turns, so each skill is used once before all of them are cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVEAI : BaseAI {
	
	PuzzleManager puzzleManager;
	
	List<PuzzleManager.RuneInfo>[] runeList;
	List<PuzzleManager.RuneInfo> way;
	
	private int seletType;
	private readonly int LimitDrawRune = 10;
	
	/// <summary>
	/// Holds one candidate chain together with its score.
	/// </summary>
	class Case{
		List<PuzzleManager.RuneInfo> way;
		
		public Case(){}
		public int Weight
		{
			get;set;
		}
		public float Probability
		{
			get;set;
		}
		
		/// <summary>
		/// The setter copies the incoming list, so later changes to the shared eachWay buffer leave
		/// the stored chain intact. It adds to Weight for each rune: a plain rune adds 1, and bombs
		/// of level 1, 2 and 3 add 3, 6 and 18. For example, three plain runes plus one level-2
		/// bomb score 3 + 6 = 9.
		/// </summary>
		public List<PuzzleManager.RuneInfo> Way{
			set{
				way = new List<PuzzleManager.RuneInfo>(value);
				if(way != null)
				{
					for(int i =0; i < way.Count ; i++)
					{
						Bomb bomb = way[i].Rune.GetComponent<Bomb>();
						if(bomb == null)
						  Weight +=1;
						else
						{
							if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL1)
								Weight +=3;
							else if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL2)
								Weight +=6;
							else if(bomb.levelOfBomb == BOMB_LEVEL.LEVEL3)
								Weight +=18;
						}
					}
				}
			}get{return way;}
		}
	}
	
	/// <summary>
	/// Holds the highest-weighted chains kept by SortEachtWays; ChoiceWay draws from it.
	/// </summary>
	List<PuzzleManager.RuneInfo> [] ProbabilityWay;
	/// <summary>
	/// A single working path shared by the whole recursion; cells are pushed on descent and popped
	/// on return.
	/// </summary>
	List<PuzzleManager.RuneInfo> eachWay;
	/// <summary>
	/// Holds one list of found chains per rune type, indexed by Type - 1, so rune types must fall
	/// in 1..6.
	/// </summary>
	List<Case>[] eachWays;
	
	int selectRuneType;
	/// <summary>
	/// Holds one flag per skill slot, kept across turns until every skill of the team has been
	/// used.
	/// </summary>
	bool[] usedSkill = new bool[4];
	
	string lastSkillType;
	int nSkillUseCount;

	public override void Start () {
		base.Start ();
	}
	
	public override void Init ()
	{
		base.Init ();
		behaviorNumber = 1;
		
		puzzleManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
		runeList  = new List<PuzzleManager.RuneInfo>[6];
		for(int i =0 ;i < runeList.Length ; i++)
		  runeList[i] = new List<PuzzleManager.RuneInfo>();
	
		way = new List<PuzzleManager.RuneInfo>();

		lastSkillType = string.Empty;
		nSkillUseCount = 0;
		
		eachWay = new List<PuzzleManager.RuneInfo>();
		eachWays = new List<Case>[6];
		for(int i =0; i < eachWays.Length ; i++)
		  eachWays[i] = new List<Case>();
	}
	
	public override void Play ()
	{
		IncreaseTurnCount();
	
		if(CanBehaviorCheck()){
			// UseSkill returns true only when no skill was fired, so the rune drag runs only on
			// turns without a skill. In the tutorial it always runs.
			if(UseSkill()){
				Behavior();
			}
		}else{
			NonBehavior();
		}
	}
	
	public override bool UseSkill ()
	{
		if (TurnManager.Singleton.IsTutorial) {
			return true;
		}
		
		return !MyUseSkill();
	}
	
	public override void Behavior ()
	{
		HenchMove();
	}
		
	public void HenchMove(){

		if(TurnManager.Singleton.Hench_player.GetHp() > 0){
			SearchWay();
		    ChoiceWay();
		}
	}
	
	/// <summary>
	/// Selects the first skill, in slot order, that is not yet flagged and whose rune count covers
	/// its cost. Once all four flags are set, they are cleared.
	/// </summary>
	bool WhetherSkillUsed(){
		HenchTeamData teamData = TurnManager.Singleton.EnemyHenchTeam;
		for(int i = 0; i < usedSkill.Length; i ++) {
			if( teamData.GetSkill(i) == null ) break;
			if( usedSkill[i] == true ) continue;
			SkillData skillData = teamData.GetSkill(i);
			if(puzzleManager.blockCount_Enemy[(int)skillData.Rune-1] >= skillData.RuneCost)
			{
			 	GetComponent<Hench>().SkillList[i].SelectSkill(true);
				usedSkill[i] = true;
				return true;
			}
		}
		
		if(usedSkill[0] && usedSkill[1] && usedSkill[2] && usedSkill[3])
		{
			for(int i = 0; i < usedSkill.Length; i ++) {
				usedSkill[i] = false;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Makes up to four attempts. Each one asks JudgmentSkillType for a slot, skips a slot that is
	/// already flagged, and fires the first slot whose rune count covers its cost and whose
	/// SelectSkill accepts.
	/// </summary>
	bool MyUseSkill() {
		HenchTeamData teamData = TurnManager.Singleton.EnemyHenchTeam;
		Hench com = GetComponent<Hench>();
		
		for(int i =0; i < usedSkill.Length; i ++) {
			
			// nSkillUseCount serves both as the count of skills fired and as the starting index
			// into the priority list. After two skills, for example, the search starts at
			// "DEBUFFS"; from the seventh skill on, the search loop does not run and -1 comes
			// back.
			int order = JudgmentSkillType(com, nSkillUseCount);
			if(order == -1) continue;
			SkillData skillData = teamData.GetSkill(order);
			if(teamData.GetSkill(order) == null)
				break;
			
			if( usedSkill[order] == true ) continue;
			
			// The gathered runes never drop, so only the gauge that SelectSkill checks tells
			// whether a skill used before is charged again.
			if(puzzleManager.blockCount_Enemy[(int)skillData.Rune-1] >= skillData.RuneCost && com.SkillList[order].SelectSkill(true)) {
				usedSkill[order] = true;
				nSkillUseCount++;
				return true;
			}
		}
		
		// Once every skill of the team has been used, all may be used again.
		for(int i = 0; i < usedSkill.Length; i ++) {
			if( teamData.GetSkill(i) != null && usedSkill[i] == false )
				return false;
		}
		for(int i = 0; i < usedSkill.Length; i ++) {
			usedSkill[i] = false;
		}
		return false;
	}

	/// <summary>
	/// Walks the priority names from _order onward, maps each name to an effect type and returns
	/// the first slot HasSkill finds, or -1 if none. A heal is rejected while HP is above 40% of
	/// baseHp; for example, 50 / 100 = 0.5 &gt; 0.4 skips it.
	/// </summary>
	int JudgmentSkillType(Hench _comHench, int _order = 0) {
		string[] priority = {"HEAL", "BUFFS", "DEBUFFS", "UTILITY", "STUN", "SPELL", "PHYSICAL"};
		
		int order = -1;
		string type = string.Empty;
		
		for(int i = _order; i < priority.Length; i++) {
			type = priority[i];
		
			// After more than one skill, the name is swapped based on lastSkillType. A name the
			// switch does not list falls to default and gives -1.
			if(nSkillUseCount > 1) {
				if(lastSkillType == "BUFF")
					type = "SUTN";
				else if(lastSkillType == "STUN")
					type = "DAMAGE";
				else if(lastSkillType == "DAMAGE")
					type = "BUFF";
			}

			switch(type) {
			case "HEAL":
				order = HasSkill(SkillData.EffectType.HEALING);
				type = "HEAL";
				break;
				
			case "BUFFS":
				order = HasSkill(SkillData.EffectType.BUFF);
				type = "BUFFS";
				break;
				
			case "DEBUFFS":
				order = HasSkill(SkillData.EffectType.DEBUFF);
				type = "DEBUFFS";
				break;
				
			case "STUN":
				order = HasSkill(SkillData.EffectType.STUN);
				type = "STUN";
				break;
			
			case "UTILITY":
				order = HasSkill(SkillData.EffectType.UTILITY);
				type = "UTILITY";
				break;
				
			case "SPELL":
				order = HasSkill(SkillData.EffectType.SPELL_DAMAGE);
				type = "SPELL";
				break;
				
			case "PHYSICAL":
				order = HasSkill(SkillData.EffectType.PHYSICAL_DAMAGE);
				type = "PHYSICAL";
				break;
				
			default:
				order = -1;
				break;
			}
			
			if( type == "HEAL" && ((float)_comHench.GetHp() / _comHench.baseHp) > 0.4f)
				order = -1;
			
			if( order != -1 )
				break;
		}
		
		// Records the last name tried, even when no slot was found.
		lastSkillType = type;
		return order;
	}
	
	/// <summary>
	/// Returns the first slot in 0..3 whose effect matches. It stops at the first empty slot, so
	/// any slot after a gap is never checked.
	/// </summary>
	int HasSkill(SkillData.EffectType _skillType) {
		HenchTeamData teamData = TurnManager.Singleton.EnemyHenchTeam;
		for(int i = 0; i < usedSkill.Length; i ++) {
			
			if( teamData.GetSkill(i) == null )
				break;
			
			if( teamData.GetSkill(i).Effect == _skillType) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Waits for both HP bars and then for the board to settle. It then feeds each rune of way to
	/// GameInput, 0.07 s apart (0.175 s in the tutorial), and calls MyComputingRune(true) to
	/// resolve the move. A five-rune chain takes 0.35 s outside the tutorial.
	/// </summary>
	IEnumerator Drag()
	{
		if(TurnManager.Singleton != null)
		{
		   while(TurnManager.Singleton.isWaitingForHPbar || TurnManager.Singleton.isWaitingForHPbar_Enemy)
			   yield return new WaitForSeconds(0.3f);
		}
	
		yield return new WaitForEndOfFrame();
		
		while(puzzleManager.CheckMove()){
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(0.5f);
	
		puzzleManager.IsCom = true;
		for(int i = 0; i < way.Count; i++) {
			puzzleManager.GameInput(way[i].Rune);
			if( TurnManager.Singleton.IsTutorial ) {
				yield return new WaitForSeconds(0.175f);
			} else {
				yield return new WaitForSeconds(0.07f);
			}
		}
		puzzleManager.MyComputingRune(true);
	}
	
	void SearchWay(){
		
		for(int i = 0; i  < eachWays.Length ; i++)
		{
			eachWays[i].Clear();
		}
		
		runeList = puzzleManager.GetRuneListArray();
		
		for(int i =0;  i < runeList.Length; i++)
		{
			for(int j =0; j < runeList[i].Count; j++){
			
				// Bomb, obstacle and wild runes can only extend a chain, never start one.
				if(runeList[i][j].RuneComp.kindType == Rune.KINDTYPE.BOMB || runeList[i][j].RuneComp.kindType == Rune.KINDTYPE.OBSTACLERUNE|| runeList[i][j].RuneComp.kindType == Rune.KINDTYPE.WILDRUNE){
					continue;
				}
			
				selectRuneType = runeList[i][j].RuneComp.Type;
				
				bool tempCheck = false;
				// Skips a start cell that already lies in a recorded chain of its type, which
				// avoids repeating a search over a chain already found.
				for(int ii = 0; ii < eachWays[selectRuneType-1].Count ; ii ++){
					if(tempCheck)
						break;
					
					if(eachWays[selectRuneType-1][ii].Way.Contains(runeList[i][j])){
						//해당 셀이 이미 검사했던 경우
						tempCheck = true;
						break;
					}
				}
				if(tempCheck){
					continue;
				}
			    // Resets the shared path to just the start cell before the recursive search.
			    eachWay.Clear();
				eachWay.Add(runeList[i][j]);	//x,y
				
				SearchWayFromPos(i,j);
			}
		}

        SortEachtWays();
	}
	
	
	/*
	 * 1.1.6 bomb 두종류, 점수 산정을 위해 경로 등록
	 * 
	 * */
	bool isFirst = false;
	bool isEnd = false;
	
	/// <summary>
	/// Runs a depth-first search over the eight neighbours, limited to coordinates 0..5. A
	/// neighbour joins the path if it is an ordinary rune of selectRuneType, or a wild or bomb rune
	/// with ENEMY permission. The path never revisits a cell and stops growing at LimitDrawRune
	/// cells.
	/// </summary>
	void SearchWayFromPos(int _x, int _y){
		int newX =0;
		int newY =0;
		
		for(int i =-1; i <2 ;i ++)
		{
			newX = _x + i;
			if(newX < 0 || newX > 5)
				continue;
			
			for(int j =-1; j <2 ;j ++){
				if(i==0 && j==0)
					continue;
				
				newY = _y+j;
			
				
				// isFirst means a neighbour has been added; isEnd means a chain was just recorded.
				// Clearing both here lets the next branch record its own chain.
				if(isFirst && isEnd){
					isFirst = false;
					isEnd = false;
				}
				
				if(newY < 0 || newY > 5)
					continue;
				
				// 새로운 셀의 종류가 종류가 같지 않으면 continue
				if((runeList[newX][newY].RuneComp.kindType != Rune.KINDTYPE.BOMB && selectRuneType == runeList[newX][newY].RuneComp.Type && runeList[newX][newY].RuneComp.kindType != Rune.KINDTYPE.OBSTACLERUNE && runeList[newX][newY].RuneComp.kindType != Rune.KINDTYPE.WILDRUNE)
					|| (runeList[newX][newY].RuneComp.kindType == Rune.KINDTYPE.WILDRUNE && runeList[newX][newY].RuneComp.IsPermission(Rune.PERMISSION.ENEMY))
					||(runeList[newX][newY].RuneComp.kindType == Rune.KINDTYPE.BOMB && runeList[newX][newY].RuneComp.IsPermission(Rune.PERMISSION.ENEMY))){
							
							if( eachWay.Contains(runeList[newX][newY]) || eachWay.Count >= LimitDrawRune )
								continue;
							
							if(!isFirst)
								isFirst = true;

							eachWay.Add(runeList[newX][newY]);
							SearchWayFromPos(newX,newY);
					
				}
			}
		}
			
		// Records the path at the first frame that returns with three or more cells. The isEnd
		// flag then stops the shorter prefixes from being recorded as the recursion unwinds.
		if(!isEnd && isFirst && eachWay.Count >=3){
			isEnd = true;
			eachWays[selectRuneType-1].Add(new Case());
			// The Way setter copies the list here; without the copy, the RemoveAt below would
			// shrink the stored chain.
			eachWays[selectRuneType-1][eachWays[selectRuneType-1].Count-1].Way = eachWay;
		}
		// Pops this frame's cell so the caller's path is restored for its next neighbour.
		eachWay.RemoveAt(eachWay.Count-1);
	}
	
	/// <summary>
	/// Merges the chains of every type and sorts them by descending Weight (through the negated
	/// CompareTo). It keeps the first AILevel chains, taking AILevel from the current wave's data
	/// in PVE or SPECIAL mode.
	/// </summary>
	void SortEachtWays(){
		
		List<Case> result = new List<Case>();
		for(int i =0;i < eachWays.Length; i++){
			for(int j =0; j < eachWays[i].Count ; j++)
			  result.Add(eachWays[i][j]);
		}
		
        result.Sort(
            delegate(Case first, Case second)
            {
                return -first.Weight.CompareTo(second.Weight);
            }
        );
        
		// 몇 개까지 나눌지를 결정
		int AILevel = 0;
		if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE) {
			AILevel = EncounterDataTable.Singleton.SubzoneToPlay.Wave[EncounterDataTable.Singleton.CurWave-1].AILevel;
		} else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL) {
			AILevel = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.Wave[SpecialEncounterDataTable.Singleton.CurWave-1].AILevel;
		}
		
		// A level of zero or below means 6 chains, capped at the number of chains found. For
		// example, level 3 with 10 chains keeps the top 3.
		if(AILevel<=0)
		{
			AILevel = 6;
		}
		if(AILevel>result.Count)
		{
			AILevel = result.Count;
		}
		
		ProbabilityWay = new List<PuzzleManager.RuneInfo>[AILevel];
		for(int i =0; i < AILevel; i++) {
		 	ProbabilityWay[i] = result[i].Way;	
		}
	}
	
	void ChoiceWay() {
		Random.seed = System.Environment.TickCount;
		// Random.Range with int arguments excludes its upper bound, so every kept chain is equally
		// likely.
		int rand = Random.Range(0, ProbabilityWay.Length);
		
		if( TurnManager.Singleton.IsTutorial && TurnManager.Singleton.tutorialUtility.IsEnemySetting ) {
			way = TurnManager.Singleton.tutorialUtility.GetEnemyWays();
		} else {
			way = new List<PuzzleManager.RuneInfo>(ProbabilityWay[rand]);
		}
		
		StartCoroutine(Drag());
	}
	
	#region Tutorial Way
	public void SelectEnemyWay( PuzzleManager.RuneInfo[] _runeInfo ) {
		way = new List<PuzzleManager.RuneInfo>();
		way.AddRange(_runeInfo);
	}
	
	/// <summary>
	/// A tutorial path is set from outside through SelectEnemyWay; it is only dragged when it holds
	/// at least two runes.
	/// </summary>
	public void SelectWayDrag() {
		if( way == null ) return;
		if( way.Count < 2 ) return;
		
		StartCoroutine(Drag());
	}
	#endregion
	
}
