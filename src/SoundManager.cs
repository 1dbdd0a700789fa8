/*
 * Plays background music through MasterAudio, switching between field tracks and battle tracks
 * grouped as normal, boss or PvP. At Start it reads the MasterAudio group names and sorts the
 * matching ones into a field list and a per-kind battle dictionary. Each play picks a random name
 * from the right list and remembers it, so the matching Stop call can halt that group. myBGMKind,
 * myIsBGMPlaying, IsFinishedBattleBGM and isChangeBattleBGM are shared by PlayBGM, PlayBattleBGM
 * and SoundFinished, and they decide whether a call starts a track now or leaves it to the
 * handling of the current track's end. The mute state comes from UIOptions and gates every
 * restart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//사운드 매니져에서 사용하는 Audio의 이름을 가져와 저장해 놓고 배틀상태에 따라 가져와 사용한다.
public class SoundManager : MonoBehaviour
{
	public enum BattleBGM
	{
		NONE,
		NORMAL,
		BOSS,
		PVP
	}

	private MasterAudio masterAudio;
	private enum BGMKIND
	{
		NONE,
		BGM,
		BATTLEBGM
	}

	private List<GroupBus> groupBus;
	private List<string> groupName;
	private List<string> bgmName;
	private string myCurBGMName = null;

	private string[] mySoundBusName = { "EFFECTSOUND", "BGMSOUND" };
	private BattleBGM myCurBattleState = BattleBGM.NORMAL;
	private string myCurBattleBGMName = null;
	private bool myIsBGMPlaying = false;
	private bool IsFinishedBattleBGM = true;
	private bool isChangeBattleBGM = false;
	private BGMKIND myBGMKind = BGMKIND.NONE;

	private Dictionary<BattleBGM, List<string>> myBattlebgmName;
	private PlaySoundResult myPlayResult;
	private bool isOptionMute = false;

	private enum SOUNDBUSNAME
	{
		EFFECTSOUND,
		BGMSOUND
	}


	static SoundManager mySingleton = null;
	public static SoundManager singleton{ get { return mySingleton; } }
	/// <summary>
	/// Setting false mutes the BGM bus and stops the music. Setting true unmutes it and restarts
	/// either field or battle music.
	/// </summary>
	public bool isBGMPlaying { get { return myIsBGMPlaying; } set { MuteBGM (!value); } }

	void Start()
	{
		// A duplicate destroys its whole GameObject before reading any audio groups.
		if (mySingleton != null && mySingleton != this) {
			Destroy (this.gameObject);
						return;
				}

				isOptionMute = !UIOptions.STATE_BGM;

		masterAudio = gameObject.GetComponent<MasterAudio>();
		groupBus = masterAudio.groupBuses;
		groupName = masterAudio.GroupNames;

		FindBGMName();
		FindBattleBGMName();

		// The singleton is published only after both name lists are built.
		if(mySingleton == null)
			mySingleton = this;
	}

	void OnDestroy() {
		if (mySingleton == this)
			mySingleton = null;
	}

	void FindBGMName()
	{
		if (bgmName == null) {
			bgmName = new List<string> ();
		}
		for(int i = 0; i < groupName.Count; i++)
		{
			// Matching is a case-sensitive substring test, so any group whose name contains "Bgm"
			// counts as field music.
			if(groupName[i].Contains("Bgm")) {
				bgmName.Add(groupName[i]);
			}
		}
	}

	void FindBattleBGMName()
	{
		if (myBattlebgmName == null) {
			myBattlebgmName = new Dictionary<BattleBGM, List<string>> ();
		}
		for(int i = 0; i < groupName.Count; i++)
		{
			// The else-if chain puts a name into only the first battle kind it matches. A kind
			// with no match gets no key, and RandomBattleBGM treats that as having no track.
			if (groupName[i].Contains ("Battle_Normal")) {
				if(!myBattlebgmName.ContainsKey(BattleBGM.NORMAL)) {
					myBattlebgmName.Add(BattleBGM.NORMAL, new List<string>());
				}
				myBattlebgmName[BattleBGM.NORMAL].Add (groupName [i]);
			}

			else if (groupName[i].Contains ("Battle_Boss")) {
				if(!myBattlebgmName.ContainsKey(BattleBGM.BOSS)) {
					myBattlebgmName.Add(BattleBGM.BOSS, new List<string>());
				}
				myBattlebgmName[BattleBGM.BOSS].Add (groupName [i]);
			}

			else if (groupName[i].Contains ("Battle_PVP")) {
				if(!myBattlebgmName.ContainsKey(BattleBGM.PVP)) {
					myBattlebgmName.Add(BattleBGM.PVP, new List<string>());
				}
				myBattlebgmName[BattleBGM.PVP].Add (groupName [i]);
			}
		}
	}

	// SFX 음 On Off
	public void MuteSFX(bool _isMute)
	{
		GroupBus masterBGMBus = null;
		for (int i = 0 ; i < groupBus.Count; i++) {
			if(mySoundBusName[(int)SOUNDBUSNAME.EFFECTSOUND] == groupBus[i].busName){
				masterBGMBus = groupBus[i];
				break;
			}
				
		}
		if(_isMute) {
			masterBGMBus.volume = 0.0f;
		}
		else{
			masterBGMBus.volume = 1.0f;
		}
	}

	// BGM 음 On Off
	public void MuteBGM(bool _isMute)
	{
		GroupBus masterBGMBus = null;
		for (int i = 0 ; i < groupBus.Count; i++) {
			if(mySoundBusName[(int)SOUNDBUSNAME.BGMSOUND] == groupBus[i].busName){
				masterBGMBus = groupBus[i];
				break;
			}
		}

		if(_isMute) {
					isOptionMute = true;
			StopBGM();
			StopBattleBGM();
					masterBGMBus.volume = 0.0f;
		}
		else{
					isOptionMute = false;
					masterBGMBus.volume = 1.0f;
			// Field music plays only outside battle (no TurnManager) and only when no tutorial
			// manager exists or it has no initial tutorials. Otherwise the last battle kind
			// resumes.
			if(TurnManager.Singleton == null &&
			   (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.HaveInitialTutorials || MainTutorialManager.Singleton == null)) {
				PlayBGM();
			}
			else {
				PlayBattleBGM(myCurBattleState);
			}
		}
	}

	public void PlayBGM()
	{
		myBGMKind = BGMKIND.BGM;
		// A playing battle track is only stopped here; its finish callback then starts the field music.
		if (myCurBattleBGMName != null && !IsFinishedBattleBGM) {
			StopBattleBGM ();
			return;
		}
		StopBattleBGM ();
		if (myIsBGMPlaying)
			return;
		myPlayResult = MasterAudio.PlaySound(RandomBGM(), null);

		if (myPlayResult.SoundPlayed) {
			StartCoroutine (myPlayResult.ActingVariation.DetectSoundFinished (this));
		}
		myIsBGMPlaying = true;
	}

	private IEnumerable PlayBGMCoroutine()
	{
		yield break;
	}

	private void StopBGM()
	{
		if(myCurBGMName != null)
		{
			MasterAudio.StopAllOfSound(myCurBGMName);
			myIsBGMPlaying = false;
					myCurBGMName = null;
		}
	}

	public void PlayBattleBGM(BattleBGM _kind)
	{
		if (isOptionMute)
						return;
		// If field music is playing, it is stopped, and only the kind and the requested battle
		// type are recorded. Starting the battle track is left to SoundFinished, which replays
		// battle music once the battle kind is set.
		if(myIsBGMPlaying) {
			if( myBGMKind == BGMKIND.BGM ) {
				StopBGM();
				myBGMKind = BGMKIND.BATTLEBGM;
				myCurBattleState = _kind;
				return;
			}
		}
		myBGMKind = BGMKIND.BATTLEBGM;
		// Example: with NORMAL current and BOSS requested, isChangeBattleBGM is set, the normal
		// track stops, and a random boss track starts at once.
		if( myCurBattleState != BattleBGM.NONE && myCurBattleState != _kind )
		{
			isChangeBattleBGM = true;
			StopBattleBGM();
		}
		else {
			if(myIsBGMPlaying) return;
			// If the kind is unchanged and a battle track is still unfinished, the call only stops
			// it, and the replay comes from SoundFinished.
			if( !IsFinishedBattleBGM ) {
				StopBattleBGM();
				return;
			}
		}
		myCurBattleState = _kind;
		myPlayResult = MasterAudio.PlaySound(RandomBattleBGM(myCurBattleState), null);

		if (myPlayResult.SoundPlayed) {
			StartCoroutine (myPlayResult.ActingVariation.DetectSoundFinished (this));
			IsFinishedBattleBGM = false;
		}
		myIsBGMPlaying = true;
	}

	private void StopBattleBGM()
	{
		if(myCurBattleBGMName != null)
		{
			MasterAudio.StopAllOfSound(myCurBattleBGMName);
			myIsBGMPlaying = false;
					myCurBattleBGMName = null;
		}
	}

	private void SoundFinished(object soundGroupName)
	{
		myIsBGMPlaying = false;
		if(myBGMKind == BGMKIND.BGM)
		{
			myBGMKind = BGMKIND.NONE;
			if(!isOptionMute)
				PlayBGM();
		}
		// After a kind change, the stopped track's end is swallowed once here, because
		// PlayBattleBGM has already started the new kind's track.
		if (isChangeBattleBGM) {
						isChangeBattleBGM = false;
						return;
				}
		if(myBGMKind == BGMKIND.BATTLEBGM)
		{
			myBGMKind = BGMKIND.NONE;
			if (!isOptionMute) {
								IsFinishedBattleBGM = true;
								PlayBattleBGM(myCurBattleState);
						}
		}
	}

	private string RandomBGM()
	{
		if(bgmName.Count <= 0)
			return null;

		string _bgm = string.Empty;

		// Unity's global random generator is reseeded from the tick count before each pick.
		// Because the int overload of Range excludes its upper bound, any index from 0 to Count-1
		// can come out.
		UnityEngine.Random.seed = System.Environment.TickCount;
		int _index = UnityEngine.Random.Range (0, bgmName.Count);

		_bgm = bgmName[_index];

		// Keeping the chosen name lets StopBGM stop exactly this group.
		myCurBGMName = _bgm;

		return myCurBGMName;
	}

	private string RandomBattleBGM(BattleBGM _kind)
	{
		if(!myBattlebgmName.ContainsKey(_kind)) {
			return null;
		}

		if(myBattlebgmName[_kind].Count <= 0)
			return null;

		string _bgm = string.Empty;

		UnityEngine.Random.seed = System.Environment.TickCount;
		int _index = UnityEngine.Random.Range (0, myBattlebgmName[_kind].Count);

		_bgm = myBattlebgmName[_kind][_index];

		myCurBattleBGMName = _bgm;

		return myCurBattleBGMName;
	}
}
