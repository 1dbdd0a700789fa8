/*
 * Singleton that starts AppsFlyer with DEV_KEY, records an app launch and initializes RG analytics
 * in Start. It offers wrappers for AppsFlyer events and for RG analytics events with an optional
 * currency. Duplicate instances destroy themselves before any SDK call.
 */
using UnityEngine;
using RGPlugins;

public class AnalyticsManager : MonoBehaviour {
	public enum RGACURRENCY {
		NONE,
		COIN,
		XP,
		DIAMOND,
		SOCIALPOINTS,
		GAMESTAMINA
	}


	public string DEV_KEY = string.Empty;

	private string[] CurrencyList = { "Coin" , "XP" , "Diamond" , "Social Points" , "Game_Stamina" };


	// Singleton
	private static AnalyticsManager mySingleton = null;
	public static AnalyticsManager Singleton {
		get { 
			return mySingleton;
		}
	}

	void Start() {
		// (싱글톤) 처음 생성되는 경우에는 mySingleton에 할당
		if( Singleton != null && Singleton != this ) {
			Destroy( this.gameObject );
			return;
		}


		AppsFlyer.setAppsFlyerKey (DEV_KEY);
		TrackAppLaunchForAppsFlyer ();

		PluginsManager.InitializeRGAnalytics();

		/////////////////
		mySingleton = this;

		DontDestroyOnLoad(this.gameObject);

	}

	void Destroy() {
		mySingleton = null;
	}

	public void setCurrencyCodeForAppsFlyer(string code = "USD") {
		AppsFlyer.setCurrencyCode (code);
	}

	public void TrackAppLaunchForAppsFlyer() {
		AppsFlyer.trackAppLaunch ();
	}

	/// <summary>
	/// When IAPManager exists, its currency code is set before each event.
	/// </summary>
	public void TrackEventForAppsFlyer(string eventName, string eventValue) {
		if (IAPManager.Singleton != null) {
			setCurrencyCodeForAppsFlyer (IAPManager.Singleton.currencyCode);
		}
		AppsFlyer.trackEvent (eventName, eventValue);
	}

	/// <summary>
	/// Sub-event names are joined with semicolons, so {"Store","adcolony"} becomes
	/// "Store;adcolony". With an empty array subEvent stays null, and the event is logged and
	/// dropped.
	/// </summary>
	public void TrackEventForReliance( string eventName , string[] subeventNames , RGACURRENCY currencyName = RGACURRENCY.NONE
	                                   , string currencyValue = null , string accountBalance = null  ) {
		string subEvent = null;
		for( int i=0; i < subeventNames.Length;  i++ ) {
			if( i == 0) 
				subEvent += subeventNames[i];
			else 
				subEvent += string.Format( ";{0}" , subeventNames[i] );
		}

		if( eventName == null || subEvent == null ) {
			Debug.Log ("Error RGP Analytics which don't exist event name or subeventName");
			return;
		}

		if( RGACURRENCY.NONE == currencyName ) { 
			PluginsManager.SendAnalyticsEvent( eventName , subEvent );
		} else {
			// The currency goes out as its enum number in a string: DIAMOND becomes "3".
			PluginsManager.SendAnalyticsEvent( eventName , subEvent , string.Format ("{0}" , ((int)currencyName) ) , currencyValue , accountBalance );
		}
	}
}
