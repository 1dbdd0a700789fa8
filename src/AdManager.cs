/*
 * Singleton that runs three ad networks: Upsight placements, AdColony rewarded videos and NativeX
 * offers. Start subscribes to the Upsight events and calls init, then starts one coroutine each
 * for AdColony and NativeX; both wait for a player ID before configuring their SDK. An AdColony
 * video is not shown straight away: PlayAdcolony stores the kind and asks the server for a version
 * check, and OnSuccessfulCall shows the video and mutes background music. OnV4VCResult later
 * grants the reward through server calls and unmutes. The isAdOpened flag is set and cleared by
 * Upsight display and dismiss events, and while it is set new placement requests are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;

public class AdManager : MonoBehaviour, NetworkCaller {
	public enum ADCOLONYKIND {
		GEM,
		ENERGY
	}

	public enum AD_POPUP_KIND {
		MAIN_MENU = 0,
		PAUSE_MENU,
		LEVEL_COMPLETE,
		LEVEL_FAILED,
		LEVEL_UP,
		STORE_OPEN,
		MORE_GAME
	};

	//////////// AD TIMER 처리 ///////////
	private float curlateTime = 0f;
	private readonly float AD_RATE_TIME = 900f; // sec
	///////////////////////////////////////

	private string[] PlayHaven_AD_ID = { 
		"main_menu", 
		"pause_menu", 
		"level_complete", 
		"level_failed", 
		"level_up", 
		"store_open",
		"more_game"
	};

	private bool CanShowAd = false;

	private int curAdCount;
	private bool isAdOpened;

	/// <summary>
	/// Upsight application token and secret.
	/// </summary>
	public string androidAppToken;
	public string androidAppSecret;
	public string iosAppToken;
	public string iosAppSecret;

	// Singleton
	private static AdManager mySingleton = null;
	/// <summary>
	/// Stays null until the first instance reaches the end of Start.
	/// </summary>
	public static AdManager Singleton {
		get { return mySingleton; }
	}

	/// <summary>
	/// Indexed by (int)ADCOLONYKIND, so the order must match the enum: GEM is 0 and takes the first
	/// zone, ENERGY is 1 and takes the second.
	/// </summary>
	private string[] ZondIDs = {
		"YOUR_ADCOLONY_GEM_ZONE_ID",	// Free Gem
		"YOUR_ADCOLONY_ENERGY_ZONE_ID"	// Free Energy
	};

	/// <summary>
	/// Set by PlayAdcolony and read in OnSuccessfulCall once the version check returns. A second
	/// call made before that reply overwrites it, so the zone shown is the one from the latest
	/// call.
	/// </summary>
	private ADCOLONYKIND curADKine;

	/// <summary>
	/// A duplicate instance destroys its own GameObject and returns before subscribing to anything.
	/// Only the instance that reaches the end of Start registers handlers and becomes the
	/// singleton.
	/// </summary>
	void Start() {
		// (싱글톤) 처음 생성되는 경우에는 mySingleton에 할당
		if( mySingleton != null && mySingleton != this ) {
			Destroy( this.gameObject );
			return;
		}
		
		///////////// PlayHaven 초기화~
		UpsightManager.openRequestSucceededEvent += CallBackRequestSucceededPlayHavenAD;
		UpsightManager.openRequestFailedEvent += CallBackRequestFailedPlayHavenAD;
		UpsightManager.contentWillDisplayEvent += CallBackOpenPlayHavenAD;
		UpsightManager.contentDismissedEvent += CallBackClosePlayHavenAD;

		// Only the Android token and secret are passed here; this class never reads the iOS
		// fields.
		Upsight.init(androidAppToken, androidAppSecret);
		/////////////////////////////////

		InitAdcolony();
		InitNativeX();


		// (싱글톤) 생성된 객체를 mySingleton에 할당 (자신을 포함)
		mySingleton = this;

		// Keeps the manager, and therefore its event subscriptions, alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	public bool IsAdOOpened {
		get { return this.isAdOpened; }
	}

	/// <summary>
	/// Removes the four Upsight handlers that Start added and clears the singleton reference.
	/// </summary>
	void Destroy() {
		//////////// PlayHaven 파괴 ~
		UpsightManager.openRequestSucceededEvent -= CallBackRequestSucceededPlayHavenAD;
		UpsightManager.openRequestFailedEvent -= CallBackRequestFailedPlayHavenAD;
		UpsightManager.contentWillDisplayEvent -= CallBackOpenPlayHavenAD;
		UpsightManager.contentDismissedEvent -= CallBackClosePlayHavenAD;
		///////////////////////////////

		// 싱글톤 파괴.
		mySingleton = null;
	}

	/// <summary>
	/// OnEnable runs before Start. A duplicate instance therefore subscribes to the NativeX events
	/// for a short time, and OnDisable removes those handlers when the duplicate is destroyed.
	/// </summary>
	void OnEnable() {
		NativeXHandler.e_didSDKinitialize += OnNativeXInitialization;
		NativeXHandler.e_rewardTransferred += OnNativeXRewardTransFerred;
		NativeXHandler.e_actionCompleted += onActionCompleted;
	}

	void OnDisable() {
		NativeXHandler.e_didSDKinitialize -= OnNativeXInitialization;
		NativeXHandler.e_rewardTransferred -= OnNativeXRewardTransFerred;
		NativeXHandler.e_actionCompleted -= onActionCompleted;
	}

	///////// AD Setting ////////

	public void ShowContentForPlayHaven( AD_POPUP_KIND kind ) {
		// Drops the request while Upsight content is on screen. CallBackOpenPlayHavenAD sets the
		// flag and CallBackClosePlayHavenAD clears it.
		if( isAdOpened ) {
			return;
		}
		// The enum value indexes PlayHaven_AD_ID, so the array order must match AD_POPUP_KIND; for
		// example, MORE_GAME is 6 and maps to "more_game".
		ZENTATROLogger.Log("PlayHaven ad kind : " + PlayHaven_AD_ID[(int)kind]);
		Upsight.sendContentRequest(PlayHaven_AD_ID[ (int) kind ] , true , true , null);
	}

	void CallBackOpenPlayHavenAD( string placementID ) {
		isAdOpened = true;
	}

	void CallBackClosePlayHavenAD( string palcementID, string dismissType ) {
		// When dismissed content closes, hides the navigation bar again, but only if the
		// ImmersiveModeEnabler singleton exists.
		if( ImmersiveModeEnabler.Singleton != null ) {
			ImmersiveModeEnabler.Singleton.HideNavigationBar();
		}
		isAdOpened = false;
	}

	void CallBackRequestSucceededPlayHavenAD( Dictionary<string, object> dict ) {
		ZENTATROLogger.Log ("PlayHaven Init Succeece ");
	}
	
	void CallBackRequestFailedPlayHavenAD( string error ) {
		ZENTATROLogger.Log ("PlayHaven Init Failed error : " + error , ZENTATROLogger.LEVEL.ERROR);
	}

	/// <summary>
	/// Forwards the product identifier to IAPManager only when it exists and allows purchases;
	/// otherwise the player sees a message box.
	/// </summary>
	void CallBackPurchaseEvent( UpsightPurchase purchase ) {
		if( IAPManager.Singleton != null && IAPManager.Singleton.CanPurchase ) {
			IAPManager.Singleton.PurchaseItem( purchase.productIdentifier );
		} else {
			UIWindow.ShowConfirmMessagebox( "Please try after alpha version." , null , "Confirmation" , "Ok");
		}
	}

	/// <summary>
	/// Removing the callback first means repeated calls leave it subscribed once, because removing
	/// a delegate that is not attached does nothing.
	/// </summary>
	public void SetVGPurchaseEvent( System.Action<UpsightPurchase> callback ) {
		UpsightManager.makePurchaseEvent -= callback;
		UpsightManager.makePurchaseEvent += callback;
	}

	void CallBackAfterItemPurchase( bool success, string productIAP_ID , string recipeData = "") {
		if( success ) {
			ZENTATROLogger.Log ("Successed Item purchase");
		} else {
			ZENTATROLogger.Log ("Filed Item purchase ID : " + productIAP_ID , ZENTATROLogger.LEVEL.WARNING);
		}
	}

	/// <summary>
	/// The callbacks are assigned before configuration starts, so video and reward results from the
	/// configured zones arrive here.
	/// </summary>
	private void InitAdcolony() {
		AdColony.OnVideoFinished = OnAdcolonyVideoFinished; 
		AdColony.OnV4VCResult = OnV4VCResult;
		StartCoroutine( SettingAdColony() ); 
	}

	private IEnumerator SettingAdColony() {
		// Polls every 0.1 s until a player ID exists, because that ID becomes AdColony's custom
		// ID.
		while( UserDataTable.Singleton == null || UserDataTable.Singleton.Player == null || string.IsNullOrEmpty( UserDataTable.Singleton.Player.ID )
		      ) { 
			yield return new WaitForSeconds (0.1f);
		}

		AdColony.SetCustomID( UserDataTable.Singleton.Player.ID ); 
		yield return new WaitForEndOfFrame(); 
		// Both zone IDs are passed in one call, so gem and energy videos are both registered.
		AdColony.Configure ( string.Format( "version:{0},store:google" , "1.3.9" ),
		                    "YOUR_ADCOLONY_APP_ID",
		                    ZondIDs);

	}

	private void OnAdcolonyVideoFinished(bool ad_was_shown) {
		ZENTATROLogger.Log (" Adcolony video finished ", ZENTATROLogger.LEVEL.NORMAL);
	}

	/// <summary>
	/// The reward name must equal "Gems" or "Energy" exactly. Any other name that succeeds grants
	/// nothing here and only reaches the unmute at the end. For gems, a notification is requested
	/// from the server. Analytics receives a projected balance made from the local count plus the
	/// amount: 50 gems plus a reward of 10 is sent as "60".
	/// </summary>
	private void OnV4VCResult(bool success, string name, int amount)  { 
		if (success) { 
			if( name.Equals("Gems")) {
				ClientNetwork.GET_NOTIFICATION( this );
				UIWindow.ShowConfirmMessagebox( string.Format( LocalizeUILabel.Get ("121_DESCRIPTION" , "MESSAGEBOX") , amount) , null , 
				                               LocalizeUILabel.Get ("121_TITLE" , "MESSAGEBOX") , LocalizeUILabel.Get("121_YES" , "MESSAGEBOX") );
				int curGem = UserDataTable.Singleton.Player.Gems + amount;
				AnalyticsManager.Singleton.TrackEventForReliance("Free_Coins" , new string[] { "Store" , "adcolony" } , 
				                                                 AnalyticsManager.RGACURRENCY.DIAMOND , amount.ToString() , curGem.ToString());
			} else if( name.Equals("Energy") ) {
				// Energy rewards refresh user info instead of requesting a notification. The
				// projected stamina is built the same way as the gem balance.
				ClientNetwork.UPDATE_USERINFO( this );
				UIWindow.ShowConfirmMessagebox( string.Format( LocalizeUILabel.Get ("122_DESCRIPTION" , "MESSAGEBOX") , amount) , null , 
				                               LocalizeUILabel.Get ("122_TITLE" , "MESSAGEBOX") , LocalizeUILabel.Get("122_YES" , "MESSAGEBOX") );
				int curEnergy = UserDataTable.Singleton.Player.Stamina + amount;
				AnalyticsManager.Singleton.TrackEventForReliance("Free_Coins" , new string[] { "Store" , "adcolony" , "Free_Stamina" } , 
				                                                 AnalyticsManager.RGACURRENCY.GAMESTAMINA , amount.ToString() , curEnergy.ToString());
			}
		} else 
			ZENTATROLogger.Log (" Adcolony fail :( ", ZENTATROLogger.LEVEL.ERROR);


		// Runs on success and on failure, and undoes the mute applied in OnSuccessfulCall when the
		// video started.
		GameObject MasterAudio = GameObject.Find ("MasterAudio");
		if (MasterAudio != null ) {
			MasterAudio.SendMessage ("MuteBGM", false);		
		}

		
	}
	
	/// <summary>
	/// Only records the kind and starts the version check. The video is shown later from
	/// OnSuccessfulCall.
	/// </summary>
	public void PlayAdcolony(ADCOLONYKIND Kind , bool prePopup = false , bool postPopup = false) {
		curADKine = Kind;
		ClientNetwork.CHECK_VERSION (this);
		
	}

	///////////////////////////////// NativeX ///////////////////

	private void InitNativeX() { 
		StartCoroutine( SettingNativeX() );
	}
	
	/// <summary>
	/// Waits for the player ID the same way as SettingAdColony, because NativeX also takes it as
	/// the user ID.
	/// </summary>
	private IEnumerator SettingNativeX() { 
		while( UserDataTable.Singleton == null || 
		      UserDataTable.Singleton.Player == null || string.IsNullOrEmpty( UserDataTable.Singleton.Player.ID )) { 
			yield return new WaitForSeconds (0.1f);
		}

		NativeXAndroid android = new NativeXAndroid( "YOUR_NATIVEX_ANDROID_APP_ID" , UserDataTable.Singleton.Player.ID );
		android.disableLegacyIDs =true;
		
		NativeXiOS ios = new NativeXiOS( "YOUR_NATIVEX_IOS_APP_ID" , UserDataTable.Singleton.Player.ID );
	
		// Both platform configs are handed over together. Afterwards the "FreeGems" placement is
		// fetched in advance, the same name PlayNativeXAd later shows.
		NativeXCore.initialization( android , ios );
		NativeXCore.fetchAd( "FreeGems" );
	}

	private void OnNativeXInitialization( bool success ) { 
		if( success ) { 
			ZENTATROLogger.Log (" Success NativeX initialization :) ", ZENTATROLogger.LEVEL.NORMAL);
		} else {
			ZENTATROLogger.Log (" failed NativeX initialization :(", ZENTATROLogger.LEVEL.NORMAL);
		}
	}

	/// <summary>
	/// Every reward in the data shows its own message box and sends its own notification request,
	/// so a batch of two rewards produces two of each. The amounts are summed into curGem.
	/// </summary>
	private void OnNativeXRewardTransFerred( NativeXRewardData rewardData ) { 
		double curGem = 0f;



		foreach( NativeXReward reward in rewardData ) {

			UIWindow.ShowConfirmMessagebox( string.Format( LocalizeUILabel.Get ("121_DESCRIPTION" , "MESSAGEBOX") , reward.Amount) , null , 
			                               LocalizeUILabel.Get ("121_TITLE" , "MESSAGEBOX") , LocalizeUILabel.Get("121_YES" , "MESSAGEBOX") );

			ClientNetwork.GET_NOTIFICATION( this );
			curGem += reward.Amount;
		}
	}

	private void onActionCompleted( string adName ) {

	}

	/// <summary>
	/// Shows the "FreeGems" placement fetched at the end of SettingNativeX.
	/// </summary>
	public void PlayNativeXAd() {
		NativeXCore.showAd ("FreeGems");
	}

	//////////////////////////// Version Result
	public void OnSuccessfulCall( FUNC_ID funcID , object param = null ) { 
		if( funcID == FUNC_ID.FN_ID_VERSION ) {
			if( AdColony.IsV4VCAvailable(ZondIDs[(int) curADKine]) ) {
				AdColony.ShowV4VC( false , ZondIDs[(int)curADKine] );
				GameObject MasterAudio = GameObject.Find ("MasterAudio");
				if (MasterAudio != null ) {
					MasterAudio.SendMessage ("MuteBGM", true);		
				}
			}
			else {
				UIWindow.ShowConfirmMessagebox( LocalizeUILabel.Get ("124_DESCRIPTION" , "MESSAGEBOX") , null , 
				                               LocalizeUILabel.Get ("0_NOTICE" , "MESSAGEBOX") , LocalizeUILabel.Get("124_YES" , "MESSAGEBOX") );
				ZENTATROLogger.Log (" Adcolony not available :( ", ZENTATROLogger.LEVEL.ERROR);
			}
		}
	}
	
	/// <summary>
	/// A failed version check shows the reload prompt with the result code name. Failures of other
	/// calls are ignored here.
	/// </summary>
	public void OnFailedCall( FUNC_ID funcID , RESULT_CODE resultCode = RESULT_CODE.INVALID  ) { 
		if( funcID == FUNC_ID.FN_ID_VERSION ) {
			NetworkComm.Singleton.ShowReloadMessagebox( funcID , resultCode.ToString() );
		}
	}
}
