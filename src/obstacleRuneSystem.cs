/*
 * Turns randomly chosen puzzle cells into obstacle runes (block, chained or timer bomb) and keeps
 * a running count per obstacle type, so a cap holds across calls. Start must run first to create
 * the collections. Play then reconciles the count with the runes that still carry an obstacle
 * component, picks up to the allowed number of ordinary cells, and throws one bolt effect at each.
 * AddObstacleRuneComponent is the separate second step: it attaches the component by name, sets
 * its hit points, raises the count and marks the job complete. OnDestroy strips these components
 * from every tracked rune.
 */
using UnityEngine;
using System.Collections.Generic;

public class obstacleRuneSystem : MonoBehaviour {
	private List<Vector2> runePosList = null;
	private PuzzleManager puzzleManager = null;
	
	public List<PuzzleManager.RuneInfo> runeInfoList = null;
	
	/// <summary>
	/// Per obstacle type, the rune infos picked so far across all Play calls. Unlike runeInfoList,
	/// Play does not clear it.
	/// </summary>
	private Dictionary<SkillData.RuneType, List<PuzzleManager.RuneInfo>> runeInfoManagerList = null;
	/// <summary>
	/// Per obstacle type, how many runes are counted as carrying that obstacle component.
	/// AddObstacleRuneComponent raises it and MakedRuneCount lowers it.
	/// </summary>
	private Dictionary<SkillData.RuneType, int> makedRuneDictionary = null;
	
	private int makeRuneCount = 5;
	private int runeHp;
	
	private SkillData.RuneType runeType;
	private string componentName = string.Empty;
	private bool IsComplete = false;
	
	public bool getComplete {
		get { return IsComplete; }
	}
	
	public void OnDestroy() {
		List<PuzzleManager.RuneInfo> remove = null;

		//묶인 룬 제거
		if( runeInfoManagerList.ContainsKey( SkillData.RuneType.RUNETYPE_TIMERBOMB) ) {
			remove = runeInfoManagerList[SkillData.RuneType.RUNETYPE_TIMERBOMB];
			for(int i=0; i<remove.Count; i++) {
				// Entries whose rune or rune component is gone are skipped. Destroy removes only
				// the obstacle component and leaves the rune object in place.
				if(remove[i].Rune == null || remove[i].RuneComp == null) continue;
				if(remove[i].Rune == null) continue;
				TimerbombRune _temp = remove[i].Rune.GetComponent<TimerbombRune>();
				if(_temp != null) {
					Destroy(_temp);
				}
			}
			runeInfoManagerList[SkillData.RuneType.RUNETYPE_TIMERBOMB].Clear();
		}

		//블록룬 제거
		if( runeInfoManagerList.ContainsKey( SkillData.RuneType.RUNETYPE_BLOCK) ) {
			remove = runeInfoManagerList[SkillData.RuneType.RUNETYPE_BLOCK];
			for(int i=0; i<remove.Count; i++) {
				if(remove[i].Rune == null || remove[i].RuneComp == null) continue;
				BlockRune _temp = remove[i].Rune.GetComponent<BlockRune>();
				if(_temp != null) {
					Destroy(_temp);
				}
			}
			runeInfoManagerList[SkillData.RuneType.RUNETYPE_BLOCK].Clear();
		}
		
		//사슬묶인룬 제거
		if( runeInfoManagerList.ContainsKey( SkillData.RuneType.RUNETYPE_CHAINED) ) {
			remove = runeInfoManagerList[SkillData.RuneType.RUNETYPE_CHAINED];
			for(int i=0; i<remove.Count; i++) {
				if(remove[i].Rune == null || remove[i].RuneComp == null) continue;
				ChainedRune _temp = remove[i].Rune.GetComponent<ChainedRune>();
				if( _temp != null) {
					Destroy(_temp);
				}
			}
			runeInfoManagerList[SkillData.RuneType.RUNETYPE_CHAINED].Clear();
		}

		runeInfoManagerList.Clear();
	}
	
	private int CanMakeRuneCount( int _makeRuneCount, int _maxRuneCount, SkillData.RuneType _type) {
		// The key exists because Play calls MakedRuneCount first. Example: with a cap of 5 and 3
		// already made, asking for 4 gives _max 2 and a count of 2, while asking for 1 gives 1. A
		// negative _max is returned as is, and setRunePos then picks no cells.
		int _max = _maxRuneCount - makedRuneDictionary[_type];
		int _count = 0;
		if( _max > _makeRuneCount ) _count = _makeRuneCount;
		else if( _max <= _makeRuneCount ) _count = _max;
		else _count = 0;
		return _count;
	}
	
	private void MakedRuneCount( SkillData.RuneType _type ) {
		if( !makedRuneDictionary.ContainsKey( _type ))
			makedRuneDictionary[ _type ] = 0;
		
		if( !runeInfoManagerList.ContainsKey( _type ) )
			runeInfoManagerList[_type] = new List<PuzzleManager.RuneInfo>();
		
		// Each tracked rune that was destroyed or has lost its BaseObstacleRune component lowers
		// the count by one, never below zero. For example, three tracked runes with one of them
		// cleared leave a count of 2.
		for( int i=0; i<runeInfoManagerList[_type].Count; i++ ) {
			PuzzleManager.RuneInfo _runeInfo = runeInfoManagerList[_type][i];
			if( _runeInfo != null && _runeInfo.Rune != null && _runeInfo.Rune.gameObject != null ) {
				BaseObstacleRune _temp = _runeInfo.Rune.GetComponent<BaseObstacleRune>();
				if( _temp == null && makedRuneDictionary.ContainsKey( _type ) && makedRuneDictionary[_type] > 0 ) {
					makedRuneDictionary[_type]--;
				}
			}
			if( _runeInfo == null || _runeInfo.Rune == null || _runeInfo.Rune.gameObject == null ) {
				if( makedRuneDictionary.ContainsKey( _type ) && makedRuneDictionary[_type] > 0 ) {
					makedRuneDictionary[_type]--;
				}
			}
		}
		// The null-rune entries are removed first, so the component lookup in the second pass
		// always has a rune to query.
		runeInfoManagerList[_type].RemoveAll( child => child == null || child.Rune == null || child.Rune.gameObject == null );
		runeInfoManagerList[_type].RemoveAll( child => child.Rune.GetComponent<BaseObstacleRune>() == null );
	}
	
	private void Start () {
		if( runePosList == null ) runePosList = new List<Vector2>();
		if( runeInfoList == null ) runeInfoList = new List<PuzzleManager.RuneInfo>();
		if( puzzleManager == null ) puzzleManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
		if( runeInfoManagerList == null ) runeInfoManagerList = new Dictionary<SkillData.RuneType, List<PuzzleManager.RuneInfo>>();

		if( makedRuneDictionary == null ) makedRuneDictionary = new Dictionary<SkillData.RuneType, int>();
		
		Random.seed = System.Environment.TickCount;
		IsComplete = false;
	}
	
	public void Play( int _makeRuneCount, int _maxRuneCount, SkillData.RuneType _type, int _runeHp=0 ) {
		MakedRuneCount( _type );
		makeRuneCount = CanMakeRuneCount( _makeRuneCount, _maxRuneCount, _type );
		runeType = _type;
		IsComplete = false;
		runeHp = _runeHp;

		// The per-call lists are emptied, while runeInfoManagerList keeps earlier picks for the
		// cap check.
		runePosList.Clear();
		runeInfoList.Clear();
		setRunePos();
		CreateObstacleRune();
	}
	
	public List<Vector2> getRunePosList() {
		return runePosList;
	}
	
	public List<PuzzleManager.RuneInfo> getRuneInfoList( SkillData.RuneType _type ) {
		if( runeInfoManagerList.ContainsKey( _type )) {
			return runeInfoManagerList[_type];
		}
		return null;
	}
	
	public void RemoveRuneInfo( SkillData.RuneType _type ) {
		if( runeInfoManagerList.ContainsKey( _type ) ) {
			runeInfoManagerList[ _type ].RemoveAll( child => child == null || child.Rune == null || child.Rune.gameObject == null );
		}
	}
	
	private void PlayThrowAnimation() {
		Object _resouce = PuzzleEffectManager.Singleton.getRuneBoltResource( runeType );
		Random.seed = System.Environment.TickCount;
		// With no target cells nothing is thrown, so the job is complete at once.
		if( runePosList.Count <= 0) IsComplete = true;

		for( int i=0; i<runePosList.Count; i++ ) {
			GameObject _bolt = (Instantiate(_resouce) as GameObject);
			_bolt.transform.parent = TurnManager.Singleton.ManagerEffect.transform;
			_bolt.transform.localScale = new Vector3 (-4, 5, 10);
			_bolt.transform.localEulerAngles = new Vector3( 0, 0, 0 );
			
			_bolt.transform.position = TurnManager.Singleton.EffectPointToEnemy.transform.position;
			NGUITools.SetLayer(_bolt, _bolt.transform.parent.gameObject.layer);
			
			int _x = (int)runePosList[i].x;
			int _y = (int)runePosList[i].y;
			// The grid indices come back out of the Vector2 and map to a world position through
			// posRuneOnWorld. Random.Range(0,6) on ints yields a value from 0 to 5.
			Vector3 _toCreateRunePos = puzzleManager.posRuneOnWorld[_x,_y];
			
			_bolt.GetComponent<MoveRune>().ObstacleRuneCreateMove( _toCreateRunePos, Random.Range(0,6) , 1.5f );
		}
	}
	
	// 룬좌표(턴매니저의 필드위치) 정하기
	private void setRunePos() {
		List<Vector2> runePos = new List<Vector2>();
		for( int i=0; i<puzzleManager.GetRuneListArray().Length; ++i) {
			for( int j=0; j<puzzleManager.GetRuneList(i).Count; ++j) {
				// Bombs, wild runes and cells that already hold an obstacle are never candidates.
				if( puzzleManager.GetRuneInfo(i,j).RuneComp.kindType == Rune.KINDTYPE.BOMB ||
					   puzzleManager.GetRuneInfo(i,j).RuneComp.kindType == Rune.KINDTYPE.WILDRUNE ||
					   puzzleManager.GetRuneInfo(i,j).RuneComp.kindType == Rune.KINDTYPE.OBSTACLERUNE) continue;

				runePos.Add( new Vector2(i, j) );
			}
		}

		for( int i=0; i<makeRuneCount; ++i ) {
			// Each pick removes its candidate, so cells are drawn without repeats. The Vector2
			// holds the outer index i as x and the inner index j as y.
			int _rand = Random.Range( 0, runePos.Count );
			int _x = (int)runePos[_rand].x;
			int _y = (int)runePos[_rand].y;
			runePosList.Add( new Vector2( _x, _y ) );
			
			runeInfoList.Add( puzzleManager.GetRuneInfo(_x,_y) );
			// The key is present here because MakedRuneCount created it for this same type before
			// setRunePos runs.
			if( runeInfoManagerList.ContainsKey( runeType ) ) {
				runeInfoManagerList[ runeType ].Add( puzzleManager.GetRuneInfo(_x,_y) );
			}
			runePos.RemoveAt( _rand );
		}
	}
	
	private void CreateObstacleRune() {
		if( runeType == SkillData.RuneType.INVALID ) return; // 장애물 룬이 아니면 생성하지 않는다
		
		if( runeType == SkillData.RuneType.RUNETYPE_BLOCK )
			componentName = "BlockRune";
		else if( runeType == SkillData.RuneType.RUNETYPE_CHAINED )
			componentName = "ChainedRune";
		else if( runeType == SkillData.RuneType.RUNETYPE_TIMERBOMB )
			componentName = "TimerbombRune";
		
		PlayThrowAnimation();
	}
	
	public void AddObstacleRuneComponent() {
		// No component name is set when the kind was INVALID, so nothing is added.
		if( string.Empty.Equals( componentName ) ) return;
		
		for( int i=0; i<runePosList.Count; i++ ) {
			int _x = (int)runePosList[i].x;
			int _y = (int)runePosList[i].y;
			
			// A rune that already has the component is neither given it again nor counted again.
			if( puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent( componentName ) == null ) {
				puzzleManager.GetRuneInfo(_x, _y).Rune.AddComponent( componentName );
				// The hit points passed to Play are written to the new component through
				// BaseObstacleRune.
				puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<BaseObstacleRune>().runeHp = runeHp;
				
				if( makedRuneDictionary.ContainsKey(runeType)) 
					makedRuneDictionary[ runeType]++;
			}
		}
		// Completion is set even when no component was added, for example when every target
		// already had one.
		IsComplete = true;
	}
}
