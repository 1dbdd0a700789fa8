/*
 * Downloads, caches and loads asset bundles, then hands out their prefabs through object pools.
 * Start claims the singleton slot and hooks OnDownloadEvent to the downloading status.
 * WaitForLoadData waits for the network layer and then either starts Checking or reports ready.
 * Checking fills myNeedToDownloadList, myCachingList and the total size from the version table.
 * Downloading walks that list and passes each bundle to the status delegates, where
 * OnDownloadEvent builds pools or keeps the bundle. Spawn and Spawning later build pools on demand
 * from kept bundles, local Resources or fresh downloads. CurStatus, the retry budget and the
 * status-to-delegate map are shared by all of these steps.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;
using PathologicalGames;

/// <summary>
/// Implements NetworkCaller so that the version check sent during a stalled download reports back
/// through OnSuccessfulCall and OnFailedCall, which can end the wait loop in Downloading.
/// </summary>
public class AssetBundleManager : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// Set by the first instance that runs Start. Any later instance destroys its own GameObject
	/// instead of replacing this one.
	/// </summary>
	public static AssetBundleManager Singleton;
	/// <summary>
	/// ConvertIntToDownloadOption maps stored integer settings onto these values and clamps
	/// out-of-range input.
	/// </summary>
	public enum DownloadOption { DOWNLOAD_INVALID=0, DOWNLOAD_FULL=1, DOWNLOAD_MINIMUM=2 };
	public AssetBundleManager.Status CurStatus=AssetBundleManager.Status.STATE_INVALID;
	/// <summary>
	/// Bit mask with one bit per AssetBundleKind, where the bit index equals the enum value. For
	/// example, a kind whose value is 3 uses bit 1&lt;&lt;3 = 8.
	/// </summary>
	int myKeepAssetBundleFlag = 0;
	/// <summary>
	/// When true, WaitForLoadData goes on into Checking and Checking goes on into Downloading
	/// without further calls. RunChecking overwrites it with its continueToDownload argument.
	/// </summary>
	public bool EnableAutoProcess;
	/// <summary>
	/// A downloaded bundle is kept in DownloadedABList only when this is set and the kind's bit in
	/// myKeepAssetBundleFlag is set, or when the bundle is for a scene.
	/// </summary>
	public bool KeepAssetBundle = false;
	/// <summary>
	/// With this on, hench and zone bundles are only marked as downloaded during the bulk pass.
	/// Their prefab pools are created later by Spawn or Spawning.
	/// </summary>
	public bool EnableLoadOnDemand=false;
	public bool PauseProcess=false;
	/// <summary>
	/// Inspector trigger. Update consumes it once and resets it to false.
	/// </summary>
	public bool CleanCache=false;
	/// <summary>
	/// Inspector trigger for RunChecking(CheckFor). Update resets it, then ignores the INVALID and
	/// MAX kinds.
	/// </summary>
	public bool StartCheck=false;
	public AssetVersionData.AssetBundleKind CheckFor = AssetVersionData.AssetBundleKind.ABKIND_ALL;
	/// <summary>
	/// In this mode Start clears the cache, Checking builds no list, and the final downloading
	/// event loads prefabs from Resources folders instead of bundles.
	/// </summary>
	public bool UseLocalResource=false;
	/// <summary>
	/// Sum of Size over the entries that Checking found still needing a download. Downloading
	/// divides by it to compute DownloadRate.
	/// </summary>
	long myDownloadTotalSize=0;
	/// <summary>
	/// Progress of the current Downloading pass, from 0 to 1.
	/// </summary>
	public float DownloadRate=0;
	/// <summary>
	/// Retry budget shared by Downloading, Spawning and the version-check callbacks. It is refilled
	/// from NetworkComm.TryNumberToConnect.
	/// </summary>
	int myLeftDownloadTryNumber=0;
	/// <summary>
	/// Seconds spent waiting on the current WWW in Downloading. The version-check callbacks set it
	/// to a large negative value to stop that wait.
	/// </summary>
	float myPassedTimeForOneDownload=0;
	/// <summary>
	/// Entries chosen by Checking, in table order. A packed bundle appears once for each distinct
	/// FilePath rather than once per row.
	/// </summary>
	List<AssetVersionData> myNeedToDownloadList = new List<AssetVersionData>();
	/// <summary>
	/// Entries of myNeedToDownloadList that are already cached, added in the same order. This makes
	/// it an ordered subsequence, which lets Downloading and ActualNeedToDownloadList match both
	/// lists with a single cursor.
	/// </summary>
	List<AssetVersionData> myCachingList = new List<AssetVersionData>();
	/// <summary>
	/// Bundles kept after download. Each is named after the file name of its URL without the
	/// extension, and Spawn and Spawning find them by comparing that name with the asset name.
	/// </summary>
	public List<AssetBundle> DownloadedABList = new List<AssetBundle>();
	/// <summary>
	/// Maps an asset name to true once a Spawning download for it has begun. Later requests for the
	/// same asset wait for the pool instead of downloading again. The map is cleared only by Reset.
	/// </summary>
	Dictionary<string, bool> mySpawningStartedAssetList = new Dictionary<string, bool>();
	//for request status to caller
	public delegate void OnAssetBundleEvent(bool isForStart, int numberToDownload=-1, WWW downloadWWW=null, AssetVersionData dataToDownload=null);
	/// <summary>
	/// One multicast delegate per status. Each stage invokes its delegate with isForStart true when
	/// it begins and false when it ends.
	/// </summary>
	private Dictionary<AssetBundleManager.Status, OnAssetBundleEvent> StatusToOnAssetBundleEvent = new Dictionary<Status, OnAssetBundleEvent>();
	//for spawning
	public delegate void ReadyToSpawn(GameObject spawnedObject);
	/// <summary>
	/// Arguments of the last Spawning call that failed with a network error. OnUpdateRetrySpawning
	/// replays them and then clears this field.
	/// </summary>
	StartSpawningParam myStartSpawningParam = null;

	public int KeepAssetBundleFlag { get{ return myKeepAssetBundleFlag; } }
	public bool KeepAssetBundleFor(AssetVersionData.AssetBundleKind kind)
	{
		// Builds the mask for one kind and tests it. For example, with a flag of 0b1010, kind 1
		// gives true and kind 2 gives false.
		int temp = 1 << (int)kind;
		return !((myKeepAssetBundleFlag & temp) == 0);
	}
	public void SetKeepAssetBundleFor(AssetVersionData.AssetBundleKind kind)
	{
		myKeepAssetBundleFlag |= (1 << (int)kind);
	}
	public void UnsetKeepAssetBundleFor(AssetVersionData.AssetBundleKind kind)
	{
		int temp = (1 << (int)kind);
		myKeepAssetBundleFlag &= ~temp;
	}
	public void ResetKeepAssetBundleFlag()
	{
		myKeepAssetBundleFlag = 0;
	}

	//Load on demand의 조건은 Keep Assetbundle을 끊는 것이므로 KeepAssetBundle을 체크하지 않으면 안됨.
	public bool MustUseStartSpawning { get { return !KeepAssetBundle && EnableLoadOnDemand; } }
	/// <summary>
	/// Returns the entries that are not cached, in the same order. Example: need [A,B,C] and
	/// caching [B] give this trace. A does not match B, so A is added. B matches, so the cursor
	/// moves to 1. C is checked with the cursor past the end, so C is added. The result is [A,C].
	/// </summary>
	public List<AssetVersionData> ActualNeedToDownloadList { 
		get { 
			List<AssetVersionData> listToProcess = new List<AssetVersionData>();
			if(myNeedToDownloadList.Count==0)
				return listToProcess;

			int cachingListIndex=0;
			for(int dataIndex=0; dataIndex<myNeedToDownloadList.Count; dataIndex++)
			{
				if( myCachingList.Count>0 &&
					myCachingList.Count>cachingListIndex &&
				    myNeedToDownloadList[dataIndex]==myCachingList[cachingListIndex]
				)
				{
					cachingListIndex++;
				}
				else
				{
					listToProcess.Add(myNeedToDownloadList[dataIndex]);
				}
			}
			return listToProcess;
		}
	}
	public long DownloadTotalSize { get { return myDownloadTotalSize; } }
	// Use this for initialization
	void Start ()
	{
		// A second manager, for example one in a reloaded scene, removes itself so that the
		// existing singleton survives.
		if(Singleton!=null)
		{
			Destroy(this.gameObject);
			return;
		}

		Singleton = this;

		foreach(Transform childTransform in transform)
		{
			childTransform.gameObject.SetActive(true);
		}
		// Keeps this object, and with it the children just activated, alive across scene loads.
		DontDestroyOnLoad(this.gameObject);

		if(UseLocalResource)
		{
			// In local-resource mode no cached bundle is used, so the bundle cache and the stored
			// download setting are reset up front.
			StartCoroutine(Cleaning());
		}

		//data for checking can be filled after all process to enter the game or lobby
		//so none caring equipments or characters that can't exist at the first download doesn't have to download only a few parts such as icons such as it.
		SetEventDelegateForStatus(AssetBundleManager.Status.STATE_DOWNLOADING, OnDownloadEvent);
		StartCoroutine(WaitForLoadData());
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(CleanCache)
		{
			CleanCache = false;
			RunCleaning();
		}
		if(StartCheck)
		{
			StartCheck = false;
			if(CheckFor==AssetVersionData.AssetBundleKind.ABKIND_INVALID ||
			   CheckFor==AssetVersionData.AssetBundleKind.ABKIND_MAX)
				return;
			RunChecking(CheckFor);
		}
	}

	public void RunWaitForLoadData()
	{
		StartCoroutine(WaitForLoadData());
	}
	/// <summary>
	/// Polls every 0.01 s until NetworkComm exists and reports that loading is complete. It then
	/// starts Checking or announces READY. Finally it clears the bundle cache whenever the stored
	/// bundle URL is missing or differs from the configured one.
	/// </summary>
	IEnumerator WaitForLoadData()
	{
		CurStatus = Status.STATE_STARTING;
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_STARTING))
		{
			StatusToOnAssetBundleEvent[Status.STATE_STARTING](true);
		}
		while(true)
		{
			yield return new WaitForSeconds(0.01f);
			if( NetworkComm.Singleton!=null && NetworkComm.Singleton.IsCompletedToLoad)
				break;
		}

		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_STARTING))
		{
			StatusToOnAssetBundleEvent[Status.STATE_STARTING](false);
		}

		// StartCoroutine runs Checking up to its first yield before control returns here.
		if(EnableAutoProcess)
			StartCoroutine(Checking(CheckFor));
		else
		{
			CurStatus = Status.STATE_READY;
			if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_READY))
			{
				StatusToOnAssetBundleEvent[Status.STATE_READY](true);
			}
		}

		string URLAssetBundle = SystemConfig.StoredURLAssetBundle;
		// The condition reduces to "stored URL is empty or differs". After clearing, the current
		// URL is stored, so the next start skips this branch.
		if(string.IsNullOrEmpty(URLAssetBundle) ||
		   (!string.IsNullOrEmpty(URLAssetBundle) && !URLAssetBundle.Equals(SystemConfig.URL_ASSETBUNDLE)))
		{
			Debug.Log(GetType().ToString()+"::Cleaning: Clean cache");
			Caching.CleanCache();
			SystemConfig.StoredSettingDownload = 0;
			SystemConfig.StoredURLAssetBundle = SystemConfig.URL_ASSETBUNDLE;
		}
	}

	/// <summary>
	/// Returns false without starting anything when the version table is missing or empty, or when
	/// the kind is INVALID. Otherwise it records the kind and the auto-continue choice, then starts
	/// Checking.
	/// </summary>
	public bool RunChecking(AssetVersionData.AssetBundleKind kind = AssetVersionData.AssetBundleKind.ABKIND_ALL, bool continueToDownload=true)
	{
		if(AssetVersionDataTable.Singleton==null || AssetVersionDataTable.Singleton.GetAll().Count==0 || kind==AssetVersionData.AssetBundleKind.ABKIND_INVALID)
			return false;

		CheckFor = kind;
		if(kind != AssetVersionData.AssetBundleKind.ABKIND_INVALID)
		{
			CurStatus = Status.STATE_CHECKING;
		}
		EnableAutoProcess = continueToDownload;

		StartCoroutine(Checking(kind));
		return true;
	}
	/// <summary>
	/// Rebuilds the download list for one kind. Each kept entry either adds its Size to the total,
	/// if it still needs downloading, or goes into the caching list. In both cases it is appended
	/// to myNeedToDownloadList. The CHECKING end event carries the number still to download.
	/// </summary>
	IEnumerator Checking(AssetVersionData.AssetBundleKind kind = AssetVersionData.AssetBundleKind.ABKIND_ALL)
	{
		if(kind==AssetVersionData.AssetBundleKind.ABKIND_INVALID)
		{
			yield break;
		}
		CurStatus = Status.STATE_CHECKING;
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_CHECKING))
		{
			StatusToOnAssetBundleEvent[Status.STATE_CHECKING](true);
		}

		if(AssetVersionDataTable.Singleton==null)
		{
			Debug.LogError(GetType().ToString()+"::Checking: AssetVersionTable is not created");
			CurStatus = Status.STATE_INVALID;
			yield break;
		}
		//when checking is started again, list of things to download will be cleared
		myNeedToDownloadList.Clear();
		myDownloadTotalSize = 0;
		myCachingList.Clear();

		ZENTATROLogger.Log("Start checking for AssetKind: "+kind.ToString(), ZENTATROLogger.LEVEL.NORMAL);
		// Local mode reports an empty list and, when auto-processing, runs Downloading over zero
		// entries. That pass only sends the final events.
		if(UseLocalResource)
		{
			if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_CHECKING))
			{
				StatusToOnAssetBundleEvent[Status.STATE_CHECKING](false, myNeedToDownloadList.Count);
			}
			if(EnableAutoProcess)
			{
				myLeftDownloadTryNumber = NetworkComm.Singleton.TryNumberToConnect;
				StartCoroutine(Downloading());
			}
			yield break;
		}

		AssetVersionData curFirstPackedABData = null;
		bool filterAlreadyDownloaded = true;
		List<AssetVersionData> versionDataList = AssetVersionDataTable.Singleton.GetAll(filterAlreadyDownloaded);
		for(int index=0; index<versionDataList.Count; index++)
		{
			// For a specific kind, entries are kept only if their path contains that kind's
			// keyword or the shared keyword. Shared bundles are therefore included in every check.
			if( kind!=AssetVersionData.AssetBundleKind.ABKIND_ALL &&
			    !versionDataList[index].FilePath.Contains(
				AssetVersionData.GetKeyword(kind)) &&
			    !versionDataList[index].FilePath.Contains(
				AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_SHARED)))
				continue;

			//for pre-packed AssetBundle
			if(!string.IsNullOrEmpty( versionDataList[index].FileNameIn ))
			{
				// Rows with a FileNameIn belong to a packed bundle that holds several assets. Only
				// the first row of each new FilePath, compared with the last packed row recorded,
				// is added. For example, rows with paths P, P, Q add the first P row and the Q
				// row.
				if( curFirstPackedABData==null ||
				    (
				     curFirstPackedABData!=null && 
				     curFirstPackedABData.FilePath!=versionDataList[index].FilePath
				     )
				   )
				{
					curFirstPackedABData = versionDataList[index];
					if(curFirstPackedABData.NeedToDownload())
					{
						myDownloadTotalSize += curFirstPackedABData.Size;
					}
					else
					{
						myCachingList.Add(curFirstPackedABData);
					}
					myNeedToDownloadList.Add(curFirstPackedABData);
				}
				// This is always true after the block above, so packed rows never reach the
				// periodic yield below.
				if(curFirstPackedABData!=null && 
				   curFirstPackedABData.FilePath==versionDataList[index].FilePath)
					continue;
			}
			else
			{
				if(versionDataList[index].NeedToDownload())
				{
					myDownloadTotalSize += versionDataList[index].Size;
				}
				else
				{
					myCachingList.Add(versionDataList[index]);
				}
				myNeedToDownloadList.Add(versionDataList[index]);
			}

			// Yields at indices 0, 8, 16 and so on, spreading long tables over several frames.
			if(index%8==0)
				yield return new WaitForSeconds(0.01f);
		}
		
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_CHECKING))
		{
			// Example: 10 listed entries with 7 cached reports 3 still to download.
			StatusToOnAssetBundleEvent[Status.STATE_CHECKING](false, myNeedToDownloadList.Count - myCachingList.Count);
		}
		if(EnableAutoProcess)
		{
			myLeftDownloadTryNumber = NetworkComm.Singleton.TryNumberToConnect;
			StartCoroutine(Downloading());
		}
		yield break;
	}

	/// <summary>
	/// Refuses to run when there is nothing listed, except in local mode where an empty pass still
	/// triggers the Resources load. It refills the retry budget before starting.
	/// </summary>
	public bool RunDownloading()
	{
		if(myNeedToDownloadList==null || (!UseLocalResource && myNeedToDownloadList.Count==0))
			return false;

		CurStatus = Status.STATE_DOWNLOADING;
		myLeftDownloadTryNumber = NetworkComm.Singleton.TryNumberToConnect;
		StartCoroutine(Downloading());
		return true;
	}
	/// <summary>
	/// Each call uses up one try. When none are left, it records a failure and shows a quit-only
	/// message. The loop loads every listed entry through the cache-or-download call and reports
	/// each result through the DOWNLOADING delegate.
	/// </summary>
	IEnumerator Downloading()
	{
		if(myLeftDownloadTryNumber==0)
		{
			AnalyticsManager.Singleton.TrackEventForReliance("Download_Status", new string[]{"Fail"}, AnalyticsManager.RGACURRENCY.NONE, null, null);
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("9_DESCRIPTION", "MESSAGEBOX"),
			                        NetworkComm.Singleton.OnUpdateDiscon,
			                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
			                        LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"));

			yield break;
		}
		
		myLeftDownloadTryNumber--;
		CurStatus = Status.STATE_DOWNLOADING;
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_DOWNLOADING))
		{
			StatusToOnAssetBundleEvent[Status.STATE_DOWNLOADING](true);
		}

		// LoadFromCacheOrDownload needs the cache system to be ready, so the pass waits a frame at
		// a time until it is.
		while (!Caching.ready)
			yield return new WaitForEndOfFrame();

		long curDownloadedSize=0;
		DownloadRate=0;
		int cachingListIndex = 0;
		WWW downloadWWW = null;
		for(int index=0; index<myNeedToDownloadList.Count; index++)
		{
			bool loadFromCache = false;
			// Same single-cursor match as ActualNeedToDownloadList, relying on the caching list
			// keeping the order of the main list.
			if( myCachingList.Count>0 &&
			    myCachingList.Count>cachingListIndex &&
			    myNeedToDownloadList[index]==myCachingList[cachingListIndex]
			  )
			{
				cachingListIndex++;
				loadFromCache = true;
			}

			string filePath = AssetVersionData.ExtractFilePathFromURL(myNeedToDownloadList[index].DownloadURL);
			bool isIcon = filePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON));
			bool isSharedAsset = filePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_SHARED));
			// For AssetBundles what have to be loaded on demand, we don't want to download them at this step if they are cached already
			if(loadFromCache && EnableLoadOnDemand && !KeepAssetBundle && !isIcon && !isSharedAsset)
			{
				downloadWWW = null;
			}
			else
			{
				ZENTATROLogger.Log("Start downloading from "+myNeedToDownloadList[index].DownloadURL+" for versoin"+myNeedToDownloadList[index].Version+
				              "\nLoadingFromCache ? "+loadFromCache, ZENTATROLogger.LEVEL.NORMAL);

				float startTimeToDownload = Time.fixedTime;
				// The stored Version is passed as the cache version. A server-time query value is
				// appended to the URL.
				downloadWWW = WWW.LoadFromCacheOrDownload(myNeedToDownloadList[index].DownloadURL+"?nocache="+SystemConfig.GetCurServerTime(), myNeedToDownloadList[index].Version);
				myPassedTimeForOneDownload = 0.0f;
				while(!downloadWWW.isDone)
				{
					// After every 60 s on one file a version check is sent. OnSuccessfulCall or
					// OnFailedCall may then make this timer negative, which breaks the loop.
					myPassedTimeForOneDownload += Time.deltaTime;
					if(myPassedTimeForOneDownload<0)
					{
						break;
					}
					if(myPassedTimeForOneDownload>60.0f)
					{
						ClientNetwork.CHECK_VERSION(this);
						myPassedTimeForOneDownload = 0.0f;
					}
					yield return new WaitForSeconds(0.01f);
				}
				// A negative timer means the version check gave up. The retry dialog leads to
				// OnUpdateDisconForDownloadAssetBundle, which restarts the pass from the first
				// entry.
				if(myPassedTimeForOneDownload<0)
				{
					downloadWWW = null;
					AnalyticsManager.Singleton.TrackEventForReliance("AB_Download_Fail", new string[]{"WWW TimeOut"}, AnalyticsManager.RGACURRENCY.NONE, null, null);
					UIWindow.ShowMessagebox( LocalizeUILabel.Get("10_DESCRIPTION", "MESSAGEBOX"),
					                         OnUpdateDisconForDownloadAssetBundle,
					                         LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					                         LocalizeUILabel.Get("10_YES", "MESSAGEBOX"),
					                         LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"), true);
					yield break;
				}
				if (!string.IsNullOrEmpty(downloadWWW.error))
				{
					AnalyticsManager.Singleton.TrackEventForReliance("AB_Download_Fail", new string[]{"Network_Error"}, AnalyticsManager.RGACURRENCY.NONE, null, null);
					downloadWWW.Dispose();
					UIWindow.ShowMessagebox( LocalizeUILabel.Get("9_DESCRIPTION", "MESSAGEBOX"),
					                         OnUpdateDisconForDownloadAssetBundle,
					                         LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					                         LocalizeUILabel.Get("10_YES", "MESSAGEBOX"),
					                         LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"), true);
					yield break;
				}

				ZENTATROLogger.Log("End downloading from "+myNeedToDownloadList[index].DownloadURL+
				              "\nDownloadTime : "+(Time.fixedTime-startTimeToDownload).ToString(),
				              ZENTATROLogger.LEVEL.NORMAL);
			}

			// Example: a total of 300 with downloaded sizes 100 and 200 gives rates 0.33 and then
			// 1.0. Cached entries leave the rate unchanged unless the total is 0. In that case 4
			// entries give 0, 0.25, 0.5 and 0.75.
			if(!loadFromCache)
			{
				curDownloadedSize += myNeedToDownloadList[index].Size;
				if(myDownloadTotalSize>0)
					DownloadRate = (float)curDownloadedSize/(float)myDownloadTotalSize;
			}
			else
			{
				if(myDownloadTotalSize<=0)
					DownloadRate = (float)index/(float)myNeedToDownloadList.Count;
			}

			if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_DOWNLOADING))
			{
				// The second argument is the number of entries left. For example, 5 entries at
				// index 0 gives 4. The entry itself is passed only when the bundle was skipped.
				StatusToOnAssetBundleEvent[Status.STATE_DOWNLOADING](false, myNeedToDownloadList.Count-(index+1), downloadWWW, downloadWWW==null ? myNeedToDownloadList[index] : null);
			}

			// The handler has already run synchronously at this point, so it must take what it
			// needs from the WWW during the event call.
			if(downloadWWW!=null)
			{
				downloadWWW.Dispose();
				downloadWWW = null;
			}
		}
		
		if(UseLocalResource)
		{
			DownloadRate = 1.0f;
		}
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_DOWNLOADING))
		{
			// A count of -1 marks the end of the pass. OnDownloadEvent uses it to start the local
			// Resources load.
			StatusToOnAssetBundleEvent[Status.STATE_DOWNLOADING](false, -1);
		}
		CurStatus = Status.STATE_READY;
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_READY))
		{
			StatusToOnAssetBundleEvent[Status.STATE_READY](true);
		}
	}
	/// <summary>
	/// Answer from the download failure dialog. Yes restarts Downloading from the first entry
	/// without refilling the retry budget. No quits the application.
	/// </summary>
	public void OnUpdateDisconForDownloadAssetBundle(bool isYes)
	{
		if(isYes)
		{
			StartCoroutine(Downloading());
		}
		else
		{
			Application.Quit();
		}
	}
	/// <summary>
	/// Clears the in-progress flag first; otherwise the replayed Spawning would wait on itself
	/// forever. It relies on myStartSpawningParam having been set by the failed Spawning call.
	/// </summary>
	public void OnUpdateRetrySpawning(bool isYes)
	{
		if(isYes)
		{
			mySpawningStartedAssetList[myStartSpawningParam.AssetName] = false;
			StartCoroutine(Spawning(myStartSpawningParam.Kind, 
			                        myStartSpawningParam.AssetName, 
			                        myStartSpawningParam.OnReadyToSpawn, 
			                        myStartSpawningParam.DownloadOnly));
			myStartSpawningParam = null;
		}
		else
		{
			NetworkComm.Singleton.OnErrorCantProcess(true);
		}
	}

	/// <summary>
	/// Cleaning runs only from READY, so it cannot interrupt checking or downloading.
	/// </summary>
	public void RunCleaning()
	{
		if(CurStatus != Status.STATE_READY)
			return;
		StartCoroutine(Cleaning());
	}
	/// <summary>
	/// Runs to completion in one step. It sends the CLEANING start and end events, then moves to
	/// CLEANED and resets the stored download setting to 0.
	/// </summary>
	IEnumerator Cleaning()
	{
		CurStatus = Status.STATE_CLEANING;
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_CLEANING))
		{
			StatusToOnAssetBundleEvent[Status.STATE_CLEANING](true);
		}
		Debug.Log(GetType().ToString()+"::Cleaning: Clean cache");
		Caching.CleanCache();
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_CLEANING))
		{
			StatusToOnAssetBundleEvent[Status.STATE_CLEANING](false);
		}
		CurStatus = Status.STATE_CLEANED;
		if(StatusToOnAssetBundleEvent.ContainsKey(Status.STATE_CLEANED))
		{
			StatusToOnAssetBundleEvent[Status.STATE_CLEANED](true);
		}
		SystemConfig.StoredSettingDownload = 0;
		yield break;
	}

	public void SetEventDelegateForStatus(AssetBundleManager.Status forStatus, OnAssetBundleEvent eventDelegate)
	{
		if(StatusToOnAssetBundleEvent.ContainsKey(forStatus))
		{
			// Removing before adding ensures the same delegate is never subscribed twice to one
			// status.
			StatusToOnAssetBundleEvent[forStatus] -= eventDelegate;
			StatusToOnAssetBundleEvent[forStatus] += eventDelegate;
		}
		else
		{
			StatusToOnAssetBundleEvent[forStatus] = eventDelegate;
		}
	}
	
	/// <summary>
	/// Ignores start events. A negative count marks the end of a pass, and only local mode acts on
	/// it. Any other call handles one bundle: it creates icon, hench or zone pools, or marks
	/// entries for on-demand loading. It then either keeps the bundle in DownloadedABList or
	/// unloads it while keeping its loaded objects.
	/// </summary>
	public void OnDownloadEvent(bool isForStart, int numberToDownload=-1, WWW downloadWWW=null, AssetVersionData dataToDownload=null)
	{
		if(isForStart) return;
		//if numberToDownload<0 then it is started for non-download reason
		if( numberToDownload<0)
		{
			if(UseLocalResource)
			{
				ZENTATROLogger.Log("Start loading resource from local", ZENTATROLogger.LEVEL.NORMAL);
				string resourcePath = string.Empty;
				GameObject createdGameObject = null;

				List<AssetVersionData> allDataList = AssetVersionDataTable.Singleton.GetAll();
				// Visits every entry not yet marked as downloaded. It checks each kind from SCENE
				// up to MAX whose keyword appears in the path, and the matching kind decides the
				// Resources folder used.
				for(int dataIndex=0; dataIndex<allDataList.Count; dataIndex++)
				{
					if(allDataList[dataIndex].HasBeenDownloaded)
						continue;
					for(AssetVersionData.AssetBundleKind kind=AssetVersionData.AssetBundleKind.ABKIND_SCENE; kind<AssetVersionData.AssetBundleKind.ABKIND_MAX; kind++)
					{
						if(allDataList[dataIndex].FilePath.Contains(AssetVersionData.GetKeyword(kind)))
						{
							if(kind==AssetVersionData.AssetBundleKind.ABKIND_ICON)
							{
								resourcePath = "Icons/" + allDataList[dataIndex].FileNameIn;
								Debug.Log("Resources.Load called for "+resourcePath);
								// Icon entries become pools built around the UIAtlas loaded from
								// the Icons folder.
								PrefabPool newPool = new PrefabPool(((UIAtlas)Resources.Load(resourcePath, typeof(UIAtlas))).transform);
								PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);
								allDataList[dataIndex].HasBeenDownloaded = true;
							}
							else if(kind==AssetVersionData.AssetBundleKind.ABKIND_HENCH ||
							        kind==AssetVersionData.AssetBundleKind.ABKIND_ZONE)
							{
								// On-demand hench and zone entries are only marked here. Spawn
								// loads them from Resources on first use.
								if(EnableLoadOnDemand)
								{
									allDataList[dataIndex].HasBeenDownloaded = true;
								}
								else
								{
									if(kind==AssetVersionData.AssetBundleKind.ABKIND_HENCH)
									{
										resourcePath = "Henches/" + allDataList[dataIndex].FileNameIn;
									}
									else if(kind==AssetVersionData.AssetBundleKind.ABKIND_ZONE)
									{
										resourcePath = "Zones/" + allDataList[dataIndex].FileNameIn;
									}
									Debug.Log("Resources.Load called for "+resourcePath);
									createdGameObject = (GameObject)Resources.Load(resourcePath);
									PrefabPool newPool = new PrefabPool(createdGameObject.transform);
									// Pools start empty and cull every despawned instance, so
									// objects exist only while in use.
									newPool.preloadAmount = 0;
									newPool.cullDespawned = true;
									newPool.cullAbove = 0;
									PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);
									allDataList[dataIndex].HasBeenDownloaded = true;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			// This is the signal sent by Downloading for a cached on-demand bundle it skipped.
			// Nothing was loaded, so only the flag is set.
			if(downloadWWW==null && dataToDownload!=null)
			{
				dataToDownload.HasBeenDownloaded = true;
				return;
			}
			ZENTATROLogger.Log("number to download: "+numberToDownload+" from url: "+downloadWWW.url);

			// When no single entry matches the file name, the file is a packed bundle. Its rows
			// are fetched by path and handled one by one.
			string fileName = AssetVersionData.ExtractFilePathFromURL(downloadWWW.url);
			AssetVersionData assetVersionData = AssetVersionDataTable.Singleton.Find(fileName);
			bool isForScene = fileName.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_SCENE));
			AssetVersionData.AssetBundleKind kind = AssetVersionData.AssetBundleKind.ABKIND_INVALID;
			if(!isForScene)
			{
				//for icons
				PrefabPool newPool = null;

				if(assetVersionData==null)
				{
					List<AssetVersionData> packedABList = AssetVersionDataTable.Singleton.GetDataForFilePath(fileName);
					for(int index=0; index<packedABList.Count; index++)
					{
						// A packed row is classified by its FilePath being exactly the icon, hench
						// or zone keyword. Rows already marked as downloaded are not added to a
						// pool again.
						if(packedABList[index].FilePath==AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON))
						{
							kind = AssetVersionData.AssetBundleKind.ABKIND_ICON;
							if(!packedABList[index].HasBeenDownloaded)
							{
								newPool = CreatePrefabPool(AssetVersionData.AssetBundleKind.ABKIND_ICON, downloadWWW, packedABList[index]);
								PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON)].CreatePrefabPool(newPool);
								packedABList[index].HasBeenDownloaded = true;
							}
						}
						else if(packedABList[index].FilePath==AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH) ||
						        packedABList[index].FilePath==AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ZONE))
						{
							kind = (packedABList[index].FilePath==AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH) ? 
							        AssetVersionData.AssetBundleKind.ABKIND_HENCH : 
							        AssetVersionData.AssetBundleKind.ABKIND_ZONE);

							if(EnableLoadOnDemand)
							{
								Debug.Log("Not to CreatePrefabPool from Packed AssetBundle for now for "+packedABList[index].FileName);
								packedABList[index].HasBeenDownloaded = true;
							}
							else if(!packedABList[index].HasBeenDownloaded)
							{
								newPool = CreatePrefabPool(kind, downloadWWW, packedABList[index]);
								newPool.preloadAmount = 0;
								newPool.cullDespawned = true;
								newPool.cullAbove = 0;
								PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);
								packedABList[index].HasBeenDownloaded = true;
							}
						}
					}
				}
				else
				{
					// Shared bundles load all their assets and return before the unload step
					// below, so the bundle stays loaded.
					if(assetVersionData.FilePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_SHARED)))
					{
						downloadWWW.assetBundle.LoadAll();
						return;
					}
					else if(assetVersionData.FilePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON)))
					{
						kind = AssetVersionData.AssetBundleKind.ABKIND_ICON;
						if(!assetVersionData.HasBeenDownloaded)
						{
							newPool = CreatePrefabPool(AssetVersionData.AssetBundleKind.ABKIND_ICON, downloadWWW, assetVersionData);
							PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON)].CreatePrefabPool(newPool);
							assetVersionData.HasBeenDownloaded = true;
						}
						// Unload(false) releases the bundle but keeps the atlas already referenced
						// by the new pool.
						downloadWWW.assetBundle.Unload(false);
						return;
					}
					else if(assetVersionData.FilePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH)) ||
					        assetVersionData.FilePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ZONE)))
					{
						kind = (assetVersionData.FilePath.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH)) ? 
						        AssetVersionData.AssetBundleKind.ABKIND_HENCH : 
						        AssetVersionData.AssetBundleKind.ABKIND_ZONE);
						
						if(EnableLoadOnDemand)
						{
							Debug.Log("Not to CreatePrefabPool from Indivisual AssetBundle for now for "+assetVersionData.FileName);
							assetVersionData.HasBeenDownloaded = true;
						}
						else
						{
							if(!assetVersionData.HasBeenDownloaded)
							{
								newPool = CreatePrefabPool(kind, downloadWWW, assetVersionData);
								newPool.preloadAmount = 0;
								newPool.cullDespawned = true;
								newPool.cullAbove = 0;
								PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);
								assetVersionData.HasBeenDownloaded = true;
							}

							if(!isForScene)
							{
								downloadWWW.assetBundle.Unload(false);
							}

							return;
						}
					}
				}
			}
			//if downloaded assetbundle is for scene then don't unload this and it will be unloaded when the scene is switching to another scene
			if (KeepAssetBundle || isForScene)
			{
				if(isForScene || KeepAssetBundleFor(kind))
				{
					// The stored name is the URL file name without the extension. Spawn and
					// Spawning compare it with the asset name.
					downloadWWW.assetBundle.name = System.IO.Path.GetFileNameWithoutExtension(downloadWWW.url);
					DownloadedABList.Add(downloadWWW.assetBundle);
					return;
				}
			}
			if(!KeepAssetBundle || !KeepAssetBundleFor(kind))
			{
				// A scene bundle is never unloaded at this point.
				if(!isForScene)
				{
					downloadWWW.assetBundle.Unload(false);
				}
			}
		}
	}

	/// <summary>
	/// Synchronous spawn, limited to kinds above ICON and below MAX. The first request for an asset
	/// builds its pool. In local on-demand mode the prefab comes from the Henches or Zones folder;
	/// otherwise it comes from the matching bundle in DownloadedABList. The method then returns one
	/// pooled instance or null.
	/// </summary>
	public GameObject Spawn(AssetVersionData.AssetBundleKind kind, string assetName)
	{
		ZENTATROLogger.Log("Spawning for Kind : "+kind.ToString()+"\nAssetName: "+assetName, null, ZENTATROLogger.LEVEL.NORMAL, 1);
		if(kind<=AssetVersionData.AssetBundleKind.ABKIND_ICON || kind>=AssetVersionData.AssetBundleKind.ABKIND_MAX)
			return null;

		if(!PoolManager.Pools[AssetVersionData.GetKeyword(kind)].prefabs.ContainsKey(assetName))
		{
			AssetVersionData data = AssetVersionDataTable.Singleton.Find(AssetVersionData.GetKeyword(kind)+"/"+assetName);
			if(data==null)
			{
				ZENTATROLogger.Log("AssetVersionData with ID: "+AssetVersionData.GetKeyword(kind)+"/"+assetName+" doesn't exist", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}
			if(!data.HasBeenDownloaded)
			{
				ZENTATROLogger.Log("Resource with ID : "+data.ID+" hasn't been downloaded", ZENTATROLogger.LEVEL.ERROR);
				return null;
			}

			if(UseLocalResource)
			{
				if(EnableLoadOnDemand)
				{
					string resourcePath = string.Empty;
					if(kind == AssetVersionData.AssetBundleKind.ABKIND_HENCH)
					{
						resourcePath = "Henches/" + data.FileNameIn;
					}
					else if(kind == AssetVersionData.AssetBundleKind.ABKIND_ZONE)
					{
						resourcePath = "Zones/" + data.FileNameIn;
					}
					Debug.Log("Resources.Load called for "+resourcePath);
					GameObject createdGameObject = (GameObject)Resources.Load(resourcePath);
					PrefabPool newPool = new PrefabPool(createdGameObject.transform);
					newPool.preloadAmount = 0;
					newPool.cullDespawned = true;
					newPool.cullAbove = 0;
					PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);
				}
			}
			else
			{
				string assetBundleName = assetName;
				AssetBundle targetAssetBundle = null;
				// Scans the whole list, so if names repeat, the last matching bundle is used.
				for(int index=0; index<DownloadedABList.Count; index++)
				{
					if(!DownloadedABList[index].name.Equals(assetBundleName))
						continue;
					targetAssetBundle = DownloadedABList[index];
				}

				if(targetAssetBundle==null)
				{
					// Without a kept bundle, on-demand mode needs the coroutine path, which can
					// download the bundle itself.
					if(EnableLoadOnDemand && !KeepAssetBundle)
					{
						ZENTATROLogger.Log("Use Coroutine version Spawn instead of this", ZENTATROLogger.LEVEL.WARNING);
					}
					else
					{
						ZENTATROLogger.Log("Can't find container AssetBundle named: "+assetBundleName, ZENTATROLogger.LEVEL.ERROR);
					}
					return null;
				}

				GameObject prefab = (GameObject)targetAssetBundle.Load(data.FileName, typeof(GameObject));
				// Shaders are looked up again by name before the prefab goes into its pool.
				UpdateShader(prefab);
				PrefabPool newPool = new PrefabPool(prefab.transform);
				newPool.preloadAmount = 0;
				newPool.cullDespawned = true;
				newPool.cullAbove = 0;
				PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);
			}
		}

		Transform spawnPrefab = PoolManager.Pools[AssetVersionData.GetKeyword(kind)].prefabs[assetName];
		GameObject spawnedOject = PoolManager.Pools[AssetVersionData.GetKeyword(kind)].Spawn(spawnPrefab).gameObject;
		return spawnedOject;
	}
	/// <summary>
	/// Returns the instance to the pool of the given kind. The kind must be the one used to spawn
	/// it, because it selects the pool.
	/// </summary>
	public void Despawn(AssetVersionData.AssetBundleKind kind, GameObject target)
	{
		ZENTATROLogger.Log("Deswpaning for Kind : "+kind.ToString()+"\nTargetName: "+target.name, null, ZENTATROLogger.LEVEL.NORMAL, 1);
		PoolManager.Pools[AssetVersionData.GetKeyword(kind)].Despawn(target.transform);
		target = null;
	}
	/// <summary>
	/// The returned value is the entry's NeedToDownload result, taken before any work. When
	/// downloadOnly is set and nothing needs downloading, the callback gets null at once and no
	/// coroutine starts.
	/// </summary>
	public bool StartSpawning(AssetVersionData.AssetBundleKind kind, string assetName, AssetBundleManager.ReadyToSpawn onReadyToSpawn, bool downloadOnly=false )
	{
		AssetVersionData data = AssetVersionDataTable.Singleton.Find(AssetVersionData.GetKeyword(kind)+"/"+assetName);
		//downloadOnly일 경우에만 리턴값이 의미가 있음
		bool needToDownload = data.NeedToDownload();
		if(downloadOnly && !needToDownload)
		{
			ZENTATROLogger.Log("Don't need to download for Kind : "+kind.ToString()+"\nAssetName: "+assetName, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			if(onReadyToSpawn!=null)
				onReadyToSpawn(null);
			return needToDownload;
		}
		ZENTATROLogger.Log("Start spawning for Kind : "+kind.ToString()+" with OnReadyToSpawn ? "+(onReadyToSpawn!=null)+" and IsDownloadOnly ? "+downloadOnly+
		              "\nAssetName: "+assetName, null, ZENTATROLogger.LEVEL.NORMAL, 1);
		StartCoroutine(Spawning(kind, assetName, onReadyToSpawn, downloadOnly));
		return needToDownload;
	}
	/// <summary>
	/// Coroutine form of Spawn that can download a missing bundle. Every exit calls onReadySpawn
	/// exactly once, passing an instance, or null for downloadOnly, errors and unsupported kinds.
	/// The exceptions are the timeout and the two network-error dialogs, which end without calling
	/// it.
	/// </summary>
	public IEnumerator Spawning(AssetVersionData.AssetBundleKind kind, string assetName, AssetBundleManager.ReadyToSpawn onReadySpawn, bool downloadOnly=false)
	{
		if(kind<=AssetVersionData.AssetBundleKind.ABKIND_ICON || kind>=AssetVersionData.AssetBundleKind.ABKIND_MAX)
		{
			onReadySpawn(null);
			yield break;
		}

		//if in local mode, simply load from local
		if(UseLocalResource)
		{
			// Local mode skips downloading and uses the synchronous path.
			onReadySpawn(Spawn(kind, assetName));
			yield break;
		}

		if(!PoolManager.Pools[AssetVersionData.GetKeyword(kind)].prefabs.ContainsKey(assetName))
		{
			AssetVersionData data = AssetVersionDataTable.Singleton.Find(AssetVersionData.GetKeyword(kind)+"/"+assetName);
			if(data==null)
			{
				ZENTATROLogger.Log("AssetVersionData with ID: "+AssetVersionData.GetKeyword(kind)+"/"+assetName+" doesn't exist", ZENTATROLogger.LEVEL.ERROR);
				onReadySpawn(null);
				yield break;
			}
			if(!EnableLoadOnDemand && !data.HasBeenDownloaded)
			{
				ZENTATROLogger.Log("Resource kind: "+kind.ToString()+" with ID : "+data.ID+" hasn't been downloaded", ZENTATROLogger.LEVEL.ERROR);
				onReadySpawn(null);
				yield break;
			}

			string assetBundleName = assetName;
			AssetBundle targetAssetBundle = null;
			//keep AssetBundles중에 원하는 AssetBundle이 있는 지 검색
			if(KeepAssetBundle)
			{
				for(int index=0; index<DownloadedABList.Count; index++)
				{
					if(!DownloadedABList[index].name.Equals(assetBundleName))
						continue;
					targetAssetBundle = DownloadedABList[index];
				}
			}
			//keep AssetBundles중에 원하는 AssetBundle이 없으면 다운로드한다.
			WWW downloadWWW = null;
			if(targetAssetBundle==null)
			{
				// Another Spawning call for this asset has already begun its download. This one
				// polls every 0.1 s until the pool has the prefab, then spawns from it.
				if( mySpawningStartedAssetList.ContainsKey(assetName) && mySpawningStartedAssetList[assetName] )
				{
					while(	!PoolManager.Pools[AssetVersionData.GetKeyword(kind)].prefabs.ContainsKey(assetName) ||
					       	!mySpawningStartedAssetList[assetName])
					{
						yield return new WaitForSeconds(0.1f);
					}
					if(!downloadOnly)
					{
						Transform spawnPrefab = PoolManager.Pools[AssetVersionData.GetKeyword(kind)].prefabs[assetName];
						GameObject spawnedOject = PoolManager.Pools[AssetVersionData.GetKeyword(kind)].Spawn(spawnPrefab).gameObject;
						
						onReadySpawn(spawnedOject);
					}
					else
					{
						onReadySpawn(null);
					}
					yield break;
				}
				mySpawningStartedAssetList[assetName] = true;

				// Each wait step adds Time.deltaTime after a 0.01 s wait. The download is
				// abandoned once more than 90 s have accumulated.
				downloadWWW = WWW.LoadFromCacheOrDownload(data.DownloadURL+"?nocache="+SystemConfig.GetCurServerTime(), data.Version);
				float waitingTime = 0.0f;
				float timeout = 90.0f;
				while (!downloadWWW.isDone)
				{
					yield return new WaitForSeconds(0.01f);
					waitingTime += Time.deltaTime;
					if(waitingTime > timeout)
					{ 
						myLeftDownloadTryNumber=NetworkComm.Singleton.TryNumberToConnect;
						NetworkComm.Singleton.ReloadNetworkReason = new ReloadGameReason(FUNC_ID.FN_ID_DOWNLOAD_ASSETBUNDLE, "Spawning from "+data.DownloadURL);
						UIWindow.ShowMessagebox(LocalizeUILabel.Get("5_DESCRIPTION", "MESSAGEBOX"),
						                        NetworkComm.Singleton.OnUpdateTimeout,
						                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						                        LocalizeUILabel.Get("5_YES", "MESSAGEBOX"),
						                        LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"), true);
						yield break;
					}
				}
				if(!string.IsNullOrEmpty(downloadWWW.error))
				{
					ZENTATROLogger.Log(GetType().ToString()+"::Downloading: Error: "+downloadWWW.error, ZENTATROLogger.LEVEL.ERROR);
		
					Debug.Log("Dispose WWW for url: \n"+downloadWWW.url);
					downloadWWW.Dispose();

					// Once the budget is spent, the budget is refilled and a quit-only dialog is
					// shown. Otherwise one try is used up and a retry dialog is offered.
					if(myLeftDownloadTryNumber==0)
					{ 
						myLeftDownloadTryNumber=NetworkComm.Singleton.TryNumberToConnect;
						UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("2_DESCRIPTION", "MESSAGEBOX"),
						                        NetworkComm.Singleton.OnUpdateDiscon,
						                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						                        LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"));

						yield break;
					}

					myLeftDownloadTryNumber--;
					myStartSpawningParam = new StartSpawningParam(kind, assetName, onReadySpawn, downloadOnly);
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("4_DESCRIPTION", "MESSAGEBOX"),
					                        OnUpdateRetrySpawning,
					                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					                        LocalizeUILabel.Get("4_YES", "MESSAGEBOX"),
					                        LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"), true);
					yield break;
				}
				// The bundle that was actually loaded is what the pool is built from. The flag is
				// therefore set from this path.
				targetAssetBundle = downloadWWW.assetBundle;				

				//실제로 로드된 에셋번들이 다운로드에서 명시된 에셋번들과 다를 수 있음. 
				//따라서, 여기에서 HaveBeenDownloaded flag를 세팅해줘야 함
				if(EnableLoadOnDemand && !data.HasBeenDownloaded)
				{
					data.HasBeenDownloaded = true;
				}
			}

			GameObject prefab = null;
			// Hench prefabs are GameObjects whose shaders are rebound. Zone prefabs are loaded as
			// a UIPanel and their GameObject is used.
			if(kind == AssetVersionData.AssetBundleKind.ABKIND_HENCH)
			{
				prefab = (GameObject)targetAssetBundle.Load(data.FileName, typeof(GameObject));
				UpdateShader(prefab);
			}
			else if(kind == AssetVersionData.AssetBundleKind.ABKIND_ZONE)
			{
				prefab = ((UIPanel)targetAssetBundle.Load(data.FileName, typeof(UIPanel))).gameObject;
			}
			PrefabPool newPool = new PrefabPool(prefab.transform);
			newPool.preloadAmount = 0;
			newPool.cullDespawned = true;
			newPool.cullAbove = 0;
			PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(newPool);

			// Unload(false) frees the bundle but keeps the prefab now held by the pool.
			targetAssetBundle.Unload(false);

			if(downloadWWW!=null)
			{
				downloadWWW.Dispose();
				downloadWWW = null;
			}
		}

		if(!downloadOnly)
		{
			Transform spawnPrefab = PoolManager.Pools[AssetVersionData.GetKeyword(kind)].prefabs[assetName];
			GameObject spawnedOject = PoolManager.Pools[AssetVersionData.GetKeyword(kind)].Spawn(spawnPrefab).gameObject;
			
			onReadySpawn(spawnedOject);
		}
		else
		{
			onReadySpawn(null);
		}
	}
	/// <summary>
	/// Maps an icon name to the atlas that holds it. "bomb_…" names use "bomb_icons". Otherwise the
	/// second underscore-separated part is rounded down to a thousand. For example, "icon_2345"
	/// gives "icon_2000". A pooled instance is spawned only to read its UIAtlas and is despawned at
	/// once.
	/// </summary>
	public UIAtlas GetUIAtlas(string assetName)
	{
		string target=string.Empty;
		int division=0;
		string[] splited = assetName.Split(new char[1]{'_'});
		// Names without an underscore have no number part, so they return null before parsing.
		if(splited.Length<2)
		{
			return null;
		}
		if(assetName.Contains("bomb_"))
		{
			target="bomb_icons";
		}
		else
		{
			division=int.Parse(splited[1]) / 1000;
			if(assetName.Contains("icon_"))
			{
				target="icon_"+division*1000;
			}
			else if(assetName.Contains("skill_"))
			{
				target="skill_"+division*1000;
			}
		}
		
		Transform createdPrefab = PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON)].prefabs[target];
		GameObject createdObject = PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON)].Spawn(createdPrefab).gameObject;
		
		UIAtlas returnAtlas = createdObject.GetComponent<UIAtlas>();	
		PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ICON)].Despawn(createdObject.transform);
		return returnAtlas;
	}


	/// <summary>
	/// Stops every coroutine on the singleton, including any download or spawn in progress. It also
	/// clears the in-progress map so later Spawning calls download again.
	/// </summary>
	public static void Reset()
	{
		Singleton.StopAllCoroutines();
		Singleton.mySpawningStartedAssetList.Clear();
	}

	/// <summary>
	/// For every mesh, skinned mesh and particle renderer, including inactive ones, each material
	/// is copied and its shader is replaced by the one found under the same name. The copies are
	/// then assigned back. Null slots are logged and left as they are. Each call creates new
	/// material instances.
	/// </summary>
	public static void UpdateShader(GameObject target)
	{
		Material material = null;

		Material[] materialArr = null;
		MeshRenderer [] child = target.GetComponentsInChildren<MeshRenderer>(true);
		for(int i = 0; i < child.Length; ++i)
		{
			materialArr = child[i].sharedMaterials;
			for(int j = 0; j < materialArr.Length; ++j)
			{
				if(materialArr[j] == null)
				{
					Debug.LogWarning("GameObject : " + target.name + " contains null material");
					continue;
				}
				material = new Material(materialArr[j]);
				material.shader = Shader.Find(material.shader.name);
				materialArr[j] = material;
			}
			child[i].sharedMaterials = materialArr;
		}
		SkinnedMeshRenderer[] skinnMeshChild = target.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		for(int i = 0; i < skinnMeshChild.Length; ++i)
		{
			materialArr = skinnMeshChild[i].sharedMaterials;
			for(int j = 0; j < materialArr.Length; ++j)
			{
				if(materialArr[j] == null)
				{
					Debug.LogWarning("GameObject : " + target.name + " contains null material");
					continue;
				}
				material = new Material(materialArr[j]);
				material.shader = Shader.Find(material.shader.name);
				materialArr[j] = material;
			}
			skinnMeshChild[i].sharedMaterials = materialArr;
		}
		ParticleRenderer[] particleChild = target.GetComponentsInChildren<ParticleRenderer>(true);
		for(int i = 0; i < particleChild.Length; ++i)
		{
			materialArr = particleChild[i].sharedMaterials;
			for(int j = 0; j < materialArr.Length; ++j)
			{
				if(materialArr[j] == null)
				{
					Debug.LogWarning("GameObject : " + target.name + " contains null material");
					continue;
				}
				material = new Material(materialArr[j]);
				material.shader = Shader.Find(material.shader.name);
				materialArr[j] = material;
			}
			particleChild[i].sharedMaterials = materialArr;
		}
	}

	/// <summary>
	/// Builds a pool from the downloaded bundle for one entry. Hench loads a GameObject with
	/// shaders rebound, zone takes the GameObject of a UIPanel, and icon wraps a UIAtlas. Any other
	/// kind logs an error and returns null.
	/// </summary>
	PrefabPool CreatePrefabPool(AssetVersionData.AssetBundleKind kind, WWW downloadWWW, AssetVersionData targetABData)
	{
		PrefabPool returnPool = null;
		GameObject createdObj = null;
		if(kind==AssetVersionData.AssetBundleKind.ABKIND_HENCH)
		{
			createdObj = (GameObject)downloadWWW.assetBundle.Load(targetABData.FileName, typeof(GameObject));
			UpdateShader(createdObj);
		}
		else if(kind==AssetVersionData.AssetBundleKind.ABKIND_ZONE)
		{
			createdObj = ((UIPanel)downloadWWW.assetBundle.Load(targetABData.FileName, typeof(UIPanel))).gameObject;
		}
		else if(kind==AssetVersionData.AssetBundleKind.ABKIND_ICON)
		{
			returnPool = new PrefabPool(((UIAtlas)downloadWWW.assetBundle.Load(targetABData.FileName, typeof(UIAtlas))).transform);
			return returnPool;
		}
		else
		{
			ZENTATROLogger.Log("Not suppored type : "+kind.ToString(), ZENTATROLogger.LEVEL.ERROR);
			return null;
		}
		returnPool = new PrefabPool(createdObj.transform);
		return returnPool;
	}

	/// <summary>
	/// Same condition as MustUseStartSpawning. When true, the synchronous Spawn cannot load bundles
	/// that were not kept.
	/// </summary>
	public bool NeedToCallStartSpawing { 
		get { 
			return EnableLoadOnDemand && !KeepAssetBundle;
		} 
	} 

	/// <summary>
	/// Clamps any integer to an option. For example, 0 or -3 gives INVALID, 1 gives FULL, and 2 or
	/// 7 gives MINIMUM.
	/// </summary>
	public static AssetBundleManager.DownloadOption ConvertIntToDownloadOption(int downloadOptionValue)
	{
		if(downloadOptionValue<=0)
		{
			return AssetBundleManager.DownloadOption.DOWNLOAD_INVALID;
		}
		else if(downloadOptionValue>=(int)AssetBundleManager.DownloadOption.DOWNLOAD_MINIMUM)
		{
			return AssetBundleManager.DownloadOption.DOWNLOAD_MINIMUM;
		}
		else
		{
			return AssetBundleManager.DownloadOption.DOWNLOAD_FULL;
		}
	}

	#region NetworkCaller
	/// <summary>
	/// Each successful version check made during a stalled download uses up one try. When the
	/// budget reaches zero, the huge negative timer ends the wait in Downloading and the budget is
	/// refilled for the next attempt.
	/// </summary>
	public void OnSuccessfulCall(FUNC_ID funcID, System.Object param=null)
	{
		ZENTATROLogger.Log("Succeeded for "+funcID.ToString(), null, ZENTATROLogger.LEVEL.NORMAL, 1);
		if(funcID==FUNC_ID.FN_ID_VERSION)
		{
			myLeftDownloadTryNumber--;
			if(myLeftDownloadTryNumber<=0)
			{
				myPassedTimeForOneDownload = -999999.0f;
				myLeftDownloadTryNumber = NetworkComm.Singleton.TryNumberToConnect;
			}
		}
	}
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode=RESULT_CODE.INVALID)
	{
		ZENTATROLogger.Log("Failed for "+funcID.ToString()+" ResultCode: "+resultCode.ToString(), null, ZENTATROLogger.LEVEL.NORMAL, 1);
		// A failed version check ends the current download wait at once through the negative
		// timer.
		if(funcID==FUNC_ID.FN_ID_VERSION)
		{
			myPassedTimeForOneDownload = -999999.0f;
		}
	}
	#endregion
	/// <summary>
	/// Values of CurStatus. Each one is also a key in the status-to-delegate map.
	/// </summary>
	public enum Status
	{
		STATE_INVALID=0, STATE_STARTING=1, STATE_CHECKING=2, STATE_DOWNLOADING=3, STATE_READY=4, STATE_CLEANING=5, STATE_CLEANED=6
	};

	/// <summary>
	/// Holds the arguments of a Spawning call so that OnUpdateRetrySpawning can replay it with the
	/// same kind, name, callback and mode.
	/// </summary>
	private class StartSpawningParam
	{
		public AssetVersionData.AssetBundleKind Kind;
		public string AssetName;
		public AssetBundleManager.ReadyToSpawn OnReadyToSpawn;
		public bool DownloadOnly;
		public StartSpawningParam()
		{
			Kind = AssetVersionData.AssetBundleKind.ABKIND_INVALID;
			AssetName = string.Empty;
			OnReadyToSpawn = null;
			DownloadOnly = false;
		}
		public StartSpawningParam(AssetVersionData.AssetBundleKind kind, string assetName, AssetBundleManager.ReadyToSpawn onReadyToSpawn, bool downloadOnly=false)
		{
			Kind = kind;
			AssetName = assetName;
			OnReadyToSpawn = onReadyToSpawn;
			DownloadOnly = downloadOnly;
		}
	}
}
