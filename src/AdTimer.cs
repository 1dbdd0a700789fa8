/*
 * Every 900 seconds, asks AdManager for the MORE_GAME placement. FixedUpdate waits until the
 * AdManager singleton exists. On the first tick after that, it stores AdManager's placement method
 * under PLAY_HAVEN and starts counting down by fixedDeltaTime. When the count reaches zero, it
 * resets the timer and calls the handler for currentAD, skipping the call if an ad is already
 * open.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdTimer : MonoBehaviour {
	public enum AD_KIND  {
		PLAY_HAVEN
	}
	public AD_KIND currentAD;

	private float AdrepeatTime;
	private float REPEATTIME = 900f;
	private bool IsInitialize;

	private delegate void AdEvent( AdManager.AD_POPUP_KIND kind );
	private Dictionary<AD_KIND, AdEvent> DictionaryAd;
	
	void Start() {
		IsInitialize  = false;

		AdrepeatTime = REPEATTIME;
		DontDestroyOnLoad (this.gameObject);
	}

	void OnDestroy() {
	}
	
	void FixedUpdate() {
		if( AdManager.Singleton == null ) {
			return;
		}

		if( AdManager.Singleton != null && IsInitialize == false ) {
			if( DictionaryAd == null ) {
				DictionaryAd = new Dictionary<AdTimer.AD_KIND, AdTimer.AdEvent>( );
			}
			// Runs once because IsInitialize is then set. currentAD must be a key stored here, and
			// PLAY_HAVEN is the only one, or the later lookup throws.
			DictionaryAd.Add ( AD_KIND.PLAY_HAVEN , AdManager.Singleton.ShowContentForPlayHaven);
			IsInitialize = true;
		} else if( AdrepeatTime > 0 ) {
			AdrepeatTime -= Time.fixedDeltaTime;
		} else {
			AdrepeatTime = REPEATTIME;
			if( !AdManager.Singleton.IsAdOOpened ) {
				DictionaryAd[ currentAD ]( AdManager.AD_POPUP_KIND.MORE_GAME );
			}
		}
	}
}
