/*
 * Keeps one persistent component that starts the connection to the game server, refills the
 * player's stamina and PVP stamina on timers, and hands finished server responses back in the
 * order they were queued. Start either destroys a duplicate or registers itself as Singleton,
 * settles the server and asset URLs, and starts the Connecting coroutine, which waits for network
 * reachability and then sends the version call. Once IsCompletedToLoad is set, Update advances two
 * refill timers whose start times are kept in PlayerPrefs, so time spent while the app is closed
 * still counts. Update then drains CallQueue from the front.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;

using CodeStage.AntiCheat.Detectors;

using JaltaTo;

using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public partial class NetworkComm : MonoBehaviour, JaltaTo.NetworkCaller
{
    public const string WWWERROR_CANT_REACH_SERVER = "Could not resolve host";
    public const string WWWERROR_500_INTERNAL_SERVER = "500";
    public const string WWWERROR_CANT_CONNECT_HOST = "couldn't connect to host";
    public const string WWWERROR_CANT_RESOLVE_SERVER = "Unable to resolve host";
    public const string WWWERROR_CANT_REACH_NETWORK = "ENETUNREACH";
    
    /// <summary>
    /// Set by the first instance whose Start runs; any later instance destroys its own GameObject.
    /// </summary>
    static public NetworkComm Singleton = null;
    
    public string SERVER_URL;

    private string SESSION_ID;    
    
    public bool IsConnectedToServer = false;
    
    /// <summary>
    /// Retry budget for Connecting, which resets it from myInitialTryNumberToConnect and lowers it
    /// once per half-second wait. With 3, the checks go 2, 1, 0, -1, so FAIL_NOT_CONNECTED is
    /// reported after four waits, about 2 seconds.
    /// </summary>
    public int TryNumberToConnect = 3;
    /// <summary>
    /// Copy of the inspector value taken in Start, so each run of Connecting begins with the full
    /// count.
    /// </summary>
    private int myInitialTryNumberToConnect;
    public int InitialTryNumberToConnect 
    {
        get
        {
            return myInitialTryNumberToConnect;
        }
    }
    
    public bool IsCompletedToLoad = false;
    
    private bool myIsReloadingGame = false;
    /// <summary>
    /// The setter only ever turns the flag on, because assigning false returns early. Setting it
    /// true also clears IsCompletedToLoad, which stops the stamina timing in Update.
    /// </summary>
    public bool ReloadGame 
    {
        get
        {
            return myIsReloadingGame;
        }
        set
        {
            if(value == false)
            {
                return;
            }
            
            if(value == true)
            {
                if(IsCompletedToLoad)
                {
                    IsCompletedToLoad = false;
                }
            }
            
            myIsReloadingGame = value;
        }
    }
    
    public float LoadProgress = 0;
    
    public JaltaTo.ReloadGameReason ReloadNetworkReason;
    
    public JaltaTo.ServicePlatform ConnectedServicePlatform;
    public bool IsConnectedToServicePlatform;
    
    private string myDebugOnGUIString = string.Empty;
    
    /// <summary>
    /// Held as an ObscuredBool so its value is not kept in memory as a plain bool.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsCheatingDetected = false;
    
    private float myTimerForStamina = 0f;
    
    private float myTimerForPVPStamina = 0f;
    
    private bool myUpdatingStamina = false;
    
    /// <summary>
    /// When stamina is full, Update clears this flag, and its else branch restores it in the same
    /// frame. Timing is therefore skipped while stamina is full and resumes on the first frame
    /// below the maximum.
    /// </summary>
    private bool myNeedToUpateTimerForStamina = true;

    private bool myUpdatingPVPStamina = false;

    private bool myNeedToUpateTimerForPVPStamina = true;
    
    /// <summary>
    /// Set once the stamina branch has read GetDeltaClientTime this frame. The PVP branch then uses
    /// GetPreviousDeltaClientTime instead of reading the delta a second time, and the end of Update
    /// clears the flag.
    /// </summary>
    private bool myGotDeltaClientTime = false;
    /// <summary>
    /// True from the call to CallFaceBookInit until OnFacebookInit runs; ConnectingFacebook polls
    /// it.
    /// </summary>
    private bool myIsWaitingFacebook = false;

    /// <summary>
    /// Requests in the order they were issued. Update relays their responses only from the front.
    /// </summary>
    private List<NetworkComm.WWWCallInstance> CallQueue;

    private NetworkComm.ReservedNetworkCall myReservedNetworkCall;
    
    /// <summary>
    /// Start replaces SERVER_URL with its own default or an environment value, so any value given
    /// here or in the inspector is not used after Start.
    /// </summary>
    public NetworkComm()
        :base()
    {
        SERVER_URL = string.Empty;
        
        SESSION_ID = string.Empty;
        
        TryNumberToConnect = 3;
        
        myDebugOnGUIString = string.Empty;

        myNeedToUpateTimerForStamina = true;
        myNeedToUpateTimerForPVPStamina = true;

        CallQueue = new List<NetworkComm.WWWCallInstance>();
    }
    
    public string GetSessionID()
    {
        return SESSION_ID;
    }
    
    void Start()
    {
        // Guards against a second copy, such as one created when a scene holding this object loads
        // again after the first copy was kept by DontDestroyOnLoad.
        if(Singleton != null && Singleton != this)
        {
            Destroy(this.gameObject);
            
            return;
        }
        
        ZENTATROLogger.Log("Starting NetworkComm", ZENTATROLogger.LEVEL.NORMAL);
        
        // Must be captured before Connecting starts, because Connecting resets TryNumberToConnect
        // from it.
        myInitialTryNumberToConnect = TryNumberToConnect;

        // Lets the player keep running while unfocused, so coroutines and the stamina timers keep
        // going.
        Application.runInBackground = true;

        Singleton = this;

        DontDestroyOnLoad(this.gameObject);

        IsConnectedToServer = IsCompletedToLoad = false;
        
        // Registers OnObscuredTypeCheatingDetected as the detector's callback.
        ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);

        SERVER_URL = "http://game-server.example:8007/m3/";

        // GAME_SERVER_URL, when set, points the game at another server, such as one on this machine;
        // ASSETBUNDLE_URL and IMAGERESOURCE_URL point it at other hosts of its bundles and images.
        string serverURL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // A missing or empty variable leaves the default in place.
        if(!string.IsNullOrEmpty(serverURL))
        {
            SERVER_URL = serverURL;
        }
        string assetBundleURL = System.Environment.GetEnvironmentVariable("ASSETBUNDLE_URL");
        if(!string.IsNullOrEmpty(assetBundleURL))
        {
            SystemConfig.URL_ASSETBUNDLE = assetBundleURL;
        }
        string imageResourceURL = System.Environment.GetEnvironmentVariable("IMAGERESOURCE_URL");
        if(!string.IsNullOrEmpty(imageResourceURL))
        {
            SystemConfig.URL_IMAGERESOURCE = imageResourceURL;
        }
        
        // Started after the URLs are settled, so it logs and calls the final SERVER_URL.
        StartCoroutine(Connecting());

        SystemConfig.ClientStartTime = SystemConfig.GetClientTime();
    }
    
    /// <summary>
    /// Server time at which the current stamina refill began, stored as text in PlayerPrefs. A
    /// missing key reads as 0, meaning no refill is in progress, and long.Parse throws if the
    /// stored text is not a number.
    /// </summary>
    private long StartTimeRefeelingStamina
    {
        get
        {
            string timeStr = PlayerPrefs.GetString("StartTimeRefeelingStamina");
            
            return long.Parse(string.IsNullOrEmpty(timeStr) ? "0" : timeStr);
        }
        set
        {
            PlayerPrefs.SetString("StartTimeRefeelingStamina", value.ToString());
        }
    }
    
    /// <summary>
    /// Countdown for display. It returns 0 when loading is unfinished, there is no player, stamina
    /// is full, or the timer has reached 300. For example, a timer of 120 gives 180.
    /// </summary>
    public float RemainTimeToUpdateStamina
    {
        get
        {
            if(NetworkComm.Singleton == null || !NetworkComm.Singleton.IsCompletedToLoad || UserDataTable.Singleton == null || UserDataTable.Singleton.Player == null
               || UserDataTable.Singleton.Player.Stamina >= UserDataTable.Singleton.Player.MaxStamina || myTimerForStamina >= 300f)
            {
                return 0f;
            }
            
            return 300f - myTimerForStamina;
        }
    }
    
    /// <summary>
    /// PVP counterpart of StartTimeRefeelingStamina, kept under its own PlayerPrefs key.
    /// </summary>
    private long StartTimeRefeelingPVPStamin
    {
        get
        {
            string timeStr = PlayerPrefs.GetString("StartTimeRefeelingPVPStamin");

            return long.Parse(string.IsNullOrEmpty(timeStr) ? "0" : timeStr);
        }
        set
        {
            PlayerPrefs.SetString("StartTimeRefeelingPVPStamin", value.ToString());
        }
    }
    
    /// <summary>
    /// Same as RemainTimeToUpdateStamina but with an 1800-second interval; a timer of 1500 gives
    /// 300.
    /// </summary>
    public float RemainTimeToUpdatePVPStamina
    {
        get
        {
            if(NetworkComm.Singleton == null || !NetworkComm.Singleton.IsCompletedToLoad || UserDataTable.Singleton == null || UserDataTable.Singleton.Player == null
               || UserDataTable.Singleton.Player.PVPStamina >= UserDataTable.Singleton.Player.MaxPVPStamina || myTimerForPVPStamina >= 1800f)
            {
                return 0f;
            }

            return 1800f - myTimerForPVPStamina;
        }
    }

    /// <summary>
    /// Update only ever sets this to true, at the moment a point is granted.
    /// </summary>
    public bool IsUpdatingStamina
    {
        get
        {
            return myUpdatingStamina;
        }
    }
    
    public bool IsUpdatingPVPStamina
    {
        get
        {
            return myUpdatingPVPStamina;
        }
    }
    
    void Update()
    {
        if(IsCompletedToLoad)
        {
            if(UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null)
            {
                // At or above the maximum, the timer and the stored start are cleared, so the next
                // refill starts fresh.
                if(UserDataTable.Singleton.Player.Stamina >= UserDataTable.Singleton.Player.MaxStamina)
                {
                    myNeedToUpateTimerForStamina = false;
                    myTimerForStamina = 0f;
                    StartTimeRefeelingStamina = 0;
                }
                
                if(myNeedToUpateTimerForStamina)
                {
                    // A zero timer means a refill is just starting or the app has just resumed. If
                    // a start time is stored, the elapsed server time is restored: stored 1000 and
                    // now 1120 give 120. Otherwise the current server time is stored.
                    if(myTimerForStamina == 0f)
                    {
                        if(StartTimeRefeelingStamina > 0)
                        {
                            myTimerForStamina = SystemConfig.GetCurServerTime() - StartTimeRefeelingStamina;
                        }
                        else
                        {
                            StartTimeRefeelingStamina = SystemConfig.GetCurServerTime();
                        }
                    }
                    
                    myTimerForStamina += SystemConfig.GetDeltaClientTime();
                    
                    myGotDeltaClientTime = true;
                    
                    // At most one point is granted per frame. Both the timer and the stored start
                    // go back to 0, so a restored elapsed time of 700 grants one point and does
                    // not carry the other 400 forward.
                    if(myTimerForStamina >= 300f)
                    {
                        myUpdatingStamina = true;
                        
                        // The point is added locally and listeners are notified before
                        // FN_ID_UPDATE_STAMINA is sent to the server.
                        UserDataTable.Singleton.Player.Stamina += 1;
                        
                        if(UserDataTable.Singleton.Player.OnUpateUserData != null)
                        {
                            UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
                        }
                        
                        Call(FUNC_ID.FN_ID_UPDATE_STAMINA, new NCaller(this), true);
                        
                        myTimerForStamina = 0f;
                        StartTimeRefeelingStamina = 0;
                    }
                }
                else
                {
                    myNeedToUpateTimerForStamina = true;
                }
            }
        }
        
        // Mirrors the stamina block with an 1800-second interval and FN_ID_UPDATE_PVPSTAMINA.
        if(IsCompletedToLoad)
        {
            if(UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null)
            {
                if(UserDataTable.Singleton.Player.PVPStamina >= UserDataTable.Singleton.Player.MaxPVPStamina)
                {
                    myNeedToUpateTimerForPVPStamina = false;
                    myTimerForPVPStamina = 0f;
                    StartTimeRefeelingPVPStamin = 0;
                }
                
                if(myNeedToUpateTimerForPVPStamina)
                {
                    if(myTimerForPVPStamina == 0f)
                    {
                        if(StartTimeRefeelingPVPStamin > 0)
                        {
                            myTimerForPVPStamina = SystemConfig.GetCurServerTime() - StartTimeRefeelingPVPStamin;
                        }
                        else
                        {
                            StartTimeRefeelingPVPStamin = SystemConfig.GetCurServerTime();
                        }
                    }
                    
                    // When the stamina branch has already read the delta this frame, the previous
                    // delta is used, so both timers advance by the same frame interval.
                    if(myGotDeltaClientTime)
                    {
                        myTimerForPVPStamina += SystemConfig.GetPreviousDeltaClientTime();
                    }
                    else
                    {
                        myTimerForPVPStamina += SystemConfig.GetDeltaClientTime();
                    }
                    
                    
                    if(myTimerForPVPStamina >= 1800f)
                    {
                        myUpdatingPVPStamina = true;
                        
                        UserDataTable.Singleton.Player.PVPStamina += 1;
                        
                        if(UserDataTable.Singleton.Player.OnUpateUserData != null)
                        {
                            UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
                        }
                        
                        Call(FUNC_ID.FN_ID_UPDATE_PVPSTAMINA, new NCaller(this), true);
                        
                        myTimerForPVPStamina = 0f;
                        StartTimeRefeelingPVPStamin = 0;
                    }
                }
                else
                {
                    myNeedToUpateTimerForPVPStamina = true;
                }
            }
        }
        
        // Cleared so that next frame the PVP branch reads the delta itself, unless the stamina
        // branch runs again.
        if(myGotDeltaClientTime)
        {
            myGotDeltaClientTime = false;
        }
        
        if(CallQueue.Count == 0)
            return;
        
        // Stops at the first entry still waiting for its response, so a later response is never
        // relayed ahead of an earlier one. Entries without OnReceiveEvent stay queued and are
        // stepped over. After RemoveAt, i-- keeps the index on the element that shifted into
        // place.
        for(int i = 0; i < CallQueue.Count; ++i)
        {
            if(CallQueue[i].GotServerResponse == false)
                break;
            
            if(CallQueue[i].OnReceiveEvent != null)
            {
                CallQueue[i].RelayServerResponse();
                CallQueue.RemoveAt(i);
                i--;
            }
        }
    }

    private bool CheckServerConnection()
    {
        // Only checks that the device has some network route, not that SERVER_URL answers.
        return (Application.internetReachability != NetworkReachability.NotReachable);
    }
    
    /// <summary>
    /// Polls reachability every half second. If the budget runs out, it reports FAIL_NOT_CONNECTED
    /// against the version call; otherwise it sends the version request.
    /// </summary>
    protected IEnumerator Connecting()
    {
        TryNumberToConnect = myInitialTryNumberToConnect;

        while(!CheckServerConnection())
        {
            yield return new WaitForSeconds(0.5f);
            
            TryNumberToConnect--;
            
            if(TryNumberToConnect < 0)
            {
                OnReceiveError(RESULT_CODE.FAIL_NOT_CONNECTED, FUNC_ID.FN_ID_VERSION, new NCaller(this));
                
                yield break;
            }
        }

        ZENTATROLogger.Log("Connecting server url:" + SERVER_URL, null, ZENTATROLogger.LEVEL.NORMAL, 1);
        
        Call(FUNC_ID.FN_ID_VERSION, new NCaller(this), true);
    }
    
    
    private void Connected()
    {
        ZENTATROLogger.Log("Connected to Server:" + SERVER_URL, ZENTATROLogger.LEVEL.NORMAL);
        
        IsConnectedToServer = true;
    }
    
    /// <summary>
    /// Waits, polling every 0.1 s, for the Facebook, game-service and initialised IAP singletons.
    /// It then starts Facebook init and waits up to 5 seconds for OnFacebookInit before settling
    /// IsConnectedToServer.
    /// </summary>
    private IEnumerator ConnectingFacebook()
    {
        while (!M3FacebookComm.Singleton || !GameServiceManager.Singleton)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (!IAPManager.Singleton || (IAPManager.Singleton && !IAPManager.Singleton.IsInit))
        {
            yield return new WaitForSeconds(0.1f);
        }

        ZENTATROLogger.Log("Start connecting Facebook", null, ZENTATROLogger.LEVEL.NORMAL, 1);

        myIsWaitingFacebook = true;

        M3FacebookComm.Singleton.CallFaceBookInit(OnFacebookInit);

        float passedTime = 0f;
        while (myIsWaitingFacebook)
        {
            yield return new WaitForSeconds(0.01f);

            // Adds Time.deltaTime, the length of the last frame, rather than the requested 0.01 s,
            // so the limit follows frames that actually ran.
            passedTime += UnityEngine.Time.deltaTime;

            if(passedTime >= 5) // 5 seconds
            {
                // On timeout it shows a message box answered through OnFailToInitSocial and leaves
                // IsConnectedToServer as it was.
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("101_DESCRIPTION", "MESSAGEBOX"), OnFailToInitSocial, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("101_YES", "MESSAGEBOX"), LocalizeUILabel.Get("101_NO", "MESSAGEBOX"), true);
                yield break;
            }
        }

        ZENTATROLogger.Log("Finish to init Facebook", null, ZENTATROLogger.LEVEL.NORMAL, 1);

        string facebookId = SystemConfig.StoredServicePlatformID;
        
        // No stored ID means no linked account, so the connection counts as done without checking
        // login.
        if(string.IsNullOrEmpty(facebookId))
        {
            ZENTATROLogger.Log("No Facebook user id has been stored", null, ZENTATROLogger.LEVEL.NORMAL, 1);

            IsConnectedToServer = true;

            yield break;
        }

        JaltaTo.ServicePlatform sp = SystemConfig.StoredServicePlatform;

        // A stored platform other than Facebook ends the coroutine without setting
        // IsConnectedToServer.
        if(sp != JaltaTo.ServicePlatform.FACEBOOK)
        {
            ZENTATROLogger.Log("Stored ServicePlatform is " + sp.ToString(), ZENTATROLogger.LEVEL.ERROR);

            yield break;
        }
            
        IsConnectedToServicePlatform = M3FacebookComm.Singleton.IsLoggedIn;

        IsConnectedToServer = true;
    }

    /// <summary>
    /// Callback passed to CallFaceBookInit. Clearing the flag ends the wait loop at its next check.
    /// </summary>
    public void OnFacebookInit()
    {
        myIsWaitingFacebook = false;
    }
}
