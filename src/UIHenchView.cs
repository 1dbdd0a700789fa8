/*
 * Drives a UI window that shows either a team or up to two single henchs as 3D models under a
 * dedicated camera, and switches screen layouts by playing a per-view animation clip. Setting
 * CurTeam, MainHench or SubHench runs through the Set methods, which either show the model
 * directly, swap it through a hide-then-show tween, or first hide the team and finish from a
 * one-shot OnEndOfChangeHench callback. Models come from AssetBundleManager either at once or
 * through asynchronous spawning; in the asynchronous case, coroutines poll until the ready
 * callbacks fill LoadedMainHench and LoadedSubHench. The flags myStartChangingHenchTeam and
 * myStartChangingHench mark running tweens, block input and let a new request cut a running tween
 * short. Tween completion handlers commit the shown data, fill labels and sprites, and notify
 * listeners.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIHenchView : UIWindow
{
	/// <summary>
	/// The integer values double as indices into HenchViewAnimClip and HenchViewAnimSpeed. Values 2
	/// through 8 form the stable, mix, fuse and evolve range that ChangeToView tests with a numeric
	/// comparison.
	/// </summary>
	public enum HenchViewKind {
		INVALID				= 0,
		TOWN_VIEW			= 1,
		STABLE_VIEW			= 2,
		MIX_VIEW			= 3,
		MIXTOSTABLE_VIEW	= 4,
		FUSE_VIEW			= 5,
		FUSETOSTABLE_VIEW	= 6,
		EVOLVE_VIEW			= 7,
		EVOLVETOSTABLE_VIEW	= 8,
		TEAM_VIEW			= 9,
		ARENA_VIEW			= 10,
	}

	private const string						SpriteNameFormatHenchRarity = "rarity_{0}";
	/// <summary>
	/// Divisor for the regrow tween's duration in StopChangingTeam and StoppingChangingTeam:
	/// growing from scale 0.4 takes (1 - 0.4) / 100 = 0.006 seconds.
	/// </summary>
	private const float							OFFSET_HENCHINFO_LABEL		= 100f;

	public delegate void OnEndOfChangeViewDelegate( HenchViewKind newView );
	/// <summary>
	/// Raised from Update once the view animation stops playing; ChangeToView subscribes
	/// OnEndOfChangingView here.
	/// </summary>
	public OnEndOfChangeViewDelegate			OnEndOfChangeView;

	public delegate void OnEndOfChangeHenchDelegate( HenchTeamData changedTeam, HenchData[] changedHenchs,
	                                                 string customID = "" );
	/// <summary>
	/// Single callback slot invoked when a team or hench show or hide finishes. SetLeadHench and
	/// SetSubHench store a resume handler here, and that handler clears the slot when it runs, so
	/// it fires once.
	/// </summary>
	public OnEndOfChangeHenchDelegate			OnEndOfChangeHench;

	private Animation							myViewAnimation;
	//----------------------------------------------------------
	//NOTE: EditorScriptField
	public Camera								CameraForUI3DHench;
	public GameObject							ParentMainHench;
	public GameObject							ParentSubHench;
	public GameObject							ParentTeamTitle;
	//----------------------------------------------------------
	public System.Collections.Generic.List<AnimationClip>	HenchViewAnimClip = new System.Collections.Generic.List<AnimationClip> ();
	/// <summary>
	/// Playback speed per view, using the same indexing; a negative speed makes ChangeToView start
	/// the clip at its end so it plays backwards.
	/// </summary>
	public System.Collections.Generic.List<int>				HenchViewAnimSpeed = new System.Collections.Generic.List<int> ();

	/// <summary>
	/// Spawned model instances parented under ParentMainHench and ParentSubHench. They are null
	/// while nothing is spawned or while asynchronous spawning is still pending, which is the
	/// condition the coroutines poll.
	/// </summary>
	public GameObject							LoadedMainHench;
	public GameObject							LoadedSubHench;
	public Transform							MainPlatform;
	public Transform							SubPlatform;
	public UIHenchRaritySetter					MainHenchRaritySetter;
	public UIHenchRaritySetter					SubHenchRaritySetter;
	//----------------------------------------------------------

	private HenchViewKind						myCurViewKind = HenchViewKind.TOWN_VIEW;
	/// <summary>
	/// Data committed as shown. Only OnEndShowingHench sets these to a non-null value, and showing
	/// a team clears them, so after a completed tween either a team or single henchs are in use.
	/// </summary>
	private HenchUserData						myMainHench;
	private HenchUserData						mySubHench;
	private HenchTeamData																myCurTeam;
	private static UIHenchView													mySingleton;
	private UIWindow															myWindow;
	private UICompRegister														myUIRegister;
	/// <summary>
	/// Tracks the ShowTeamEditButton state so its setter can skip repeated values.
	/// </summary>
	private bool																myShowTeamEditButton = true;

	/// <summary>
	/// Holds a view requested while the window is closed. UpdateValues applies it on the next open
	/// and resets it to INVALID, and OnEndShowingHench applies it if it is still set when a hench
	/// finishes showing.
	/// </summary>
	public HenchViewKind						OpenWithChangeView;
	/// <summary>
	/// TestChangeView and the flags that Update checks are Inspector toggles; each one performs its
	/// change once and then resets itself.
	/// </summary>
	public HenchViewKind						TestChangeView;
	public bool									TestEmptyTeam;
	public bool									TestChangeTeam;
	public bool									TestChangeHench;
	public bool									TestChangeSubHench;
	public bool									TestEmptyHench;
	public bool									TEstEmptySubHench;

	/// <summary>
	/// True from the start of a view animation until Update sees it stop and raises
	/// OnEndOfChangeView.
	/// </summary>
	private bool								myChangingView;
	//----------------------------------------------------------
	public HenchViewKind ViewKind {
		get {
			return myCurViewKind;
		}

		// When the window is closed, the view is deferred to OpenWithChangeView; when it is open,
		// any pending view is cleared and the switch happens now.
		set {
			if( myCurViewKind == value ) {
				return;
			}

			if( !IsOpened && myCurViewKind != value ) {
				OpenWithChangeView = value;
			} else {
				OpenWithChangeView = HenchViewKind.INVALID;
				ChangeToView( value );
			}
		}
	}

	public HenchUserData MainHench {
		get {
			return myMainHench;
		}

		// Null replacing null is ignored; every other value, including null to clear a shown
		// hench, goes through SetLeadHench.
		set {
			if( myMainHench == null && value == null ) {
				return;
			}
			SetLeadHench( value );
		}
	}

	public HenchUserData SubHench {
		get {
			return mySubHench;
		}

		set {
			if( mySubHench == null && value == null ) {
				return;
			}
			SetSubHench( value );
		}
	}

	public HenchTeamData CurTeam {
		get {
			return myCurTeam;
		}

		// Null replacing null is ignored; null with a team shown starts hiding it through
		// SetHenchTeam.
		set {
			if( myCurTeam == null && value == null ) {
				return;
			}
			SetHenchTeam( value );
		}
	}

	public static UIHenchView Singleton {
		get {
			return mySingleton;
		}
	}

	public override void Start()
	{
		base.Start ();
		Init ();

		// Need to close
		if( ScreenManager.Singleton != null && ScreenManager.Singleton.currentScreen != ScreenManager.Screen.Town )
		{
			// Starting on any screen other than Town closes the window instead of showing the
			// team.
			Close();
			return;
		}

		// Shows the active team as the window's initial content.
		CurTeam = HenchTeamDataTable.Singleton.CurTeamData;
	}

	void OnDestroy()
	{
		// Clears the static reference so a later instance can register in Init.
		mySingleton = null;
	}

	public override void Update()
	{
		base.Update ();
		// Completion of a view change is detected by polling: the event fires on the first frame
		// in which the view animation is no longer playing.
		if( myChangingView ) {
			if( myViewAnimation.isPlaying ) {
				return;
			}
			myChangingView = false;
			if( OnEndOfChangeView != null ) {
				OnEndOfChangeView( myCurViewKind );
			}
		}

		if( TestChangeView != HenchViewKind.INVALID && TestChangeView != ViewKind ) {
			ViewKind = TestChangeView;
			TestChangeView = HenchViewKind.INVALID;
		}

		if( TestEmptyTeam ) {
			CurTeam = null;
			TestEmptyTeam = false;
		}

		// Toggles between team records "1" and "2", or loads the active team when none is shown;
		// any other ID is left as it is.
		if( TestChangeTeam ) {
			if( CurTeam == null ) {
				CurTeam = HenchTeamDataTable.Singleton.CurTeamData;
				
			}
			else if( CurTeam.ID == "1" ) {
				CurTeam = HenchTeamDataTable.Singleton.Find( "2" );
			}
			else if( CurTeam.ID == "2" ) {
				CurTeam = HenchTeamDataTable.Singleton.Find( "1" );
			}
			TestChangeTeam = false;
		}

		if( TestChangeHench ) {
			// With a team shown or no lead hench, this loads record "1". Otherwise it steps the ID
			// and wraps: "4" becomes "5", and "9" gives 10, which wraps to "1".
			if( CurTeam != null || MainHench == null ) {
				MainHench = HenchUserDataTable.Singleton.Find( "1" );
			}
			else {
				MainHench = HenchUserDataTable.Singleton.Find( (int.Parse( MainHench.ID ) + 1 >= 10 ? 1 : int.Parse( MainHench.ID ) + 1).ToString() );
			}
			TestChangeHench = false;
		}

		if( TestChangeSubHench ) {
			// Same stepping as above for the sub slot.
			if( CurTeam != null || SubHench == null ) {
				SubHench = HenchUserDataTable.Singleton.Find( "1" );
			}
			else {
				SubHench = HenchUserDataTable.Singleton.Find( (int.Parse( SubHench.ID ) + 1 >= 10 ? 1 : int.Parse( SubHench.ID ) + 1).ToString() );
			}
			TestChangeSubHench = false;
		}

		if( TestEmptyHench ) {
			MainHench = null;
			TestEmptyHench = false;
		}
	}

	/// <summary>
	/// Init runs before the base Open, so the OnWindowChange hook and the input delegates are
	/// registered first.
	/// </summary>
	public override void Open( bool waitForSetting = false ) {
		Init ();
		base.Open( waitForSetting );
	}

	public override void Close()
	{
		base.Close ();
	}

	/// <summary>
	/// Only the first call, made while no singleton is set, registers anything. Later calls log an
	/// error and return before touching the window hook or the register.
	/// </summary>
	private void Init() {
		if( mySingleton == null ) {
			mySingleton = this;
			myViewAnimation = GetComponent< Animation >();
		}
		else {
			ZENTATROLogger.Log( "Try to init again", ZENTATROLogger.LEVEL.ERROR );
			return;
		}

		if( myWindow == null ) {
			myWindow = this;
			// Routes window changes to UpdateValues, whose flag tells opening apart from closing.
			myWindow.OnWindowChange = UpdateValues;
		}

		if( myUIRegister == null ) {
			// Click and drag events from this layer's register reach OnButtonClick and
			// OnButtonDrag.
			myUIRegister = UICompRegister.GetUICompRegisterForLayer( gameObject );
			myUIRegister.SetOnButtonClickDelegate( OnButtonClick );
			myUIRegister.SetOnButtonDragDelegate( OnButtonDrag );
		}
	}

	/// <summary>
	/// On open, a pending view is applied and then cleared. Without one, the town view with no team
	/// loads the active team, and a leftover team is only logged. On close, models and data are
	/// dropped so the next open starts empty; the team branch also hides its labels.
	/// </summary>
	private void UpdateValues( bool isOpening ) {
		if( isOpening ) {
			if( OpenWithChangeView == HenchViewKind.INVALID ) {
				// default view for change
				if( ViewKind == HenchViewKind.TOWN_VIEW ) {
					if( CurTeam == null ) {
						CurTeam = HenchTeamDataTable.Singleton.CurTeamData;
					}
					else {
						ZENTATROLogger.Log( "CurTeam hasn't been removed when it is closed", ZENTATROLogger.LEVEL.ERROR );
					}
				}
				return;
			}
			ChangeToView( OpenWithChangeView );
			OpenWithChangeView = HenchViewKind.INVALID;
		}
		else {
			if( CurTeam != null ) {
				ShowTeamInfoUIs( false );
				Despawn( LoadedMainHench );
				LoadedMainHench = null;
				Despawn( LoadedSubHench );
				LoadedSubHench	= null;

				myCurTeam = null;
			}
			else if( myMainHench != null ) {
				Despawn( LoadedMainHench );
				LoadedMainHench = null;
				myMainHench = null;

				if( mySubHench != null ) {
					Despawn( LoadedSubHench );
					LoadedSubHench	= null;
					mySubHench	= null;
				}
			}
		}
	}

	/// <summary>
	/// Input is refused while either a team tween or a hench tween is in flight.
	/// </summary>
	public bool CanGetInput {
		get {
			if( myStartChangingHenchTeam ) {
				return false;
			}
			if( myStartChangingHench ) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// A shown lead hench is torn down and the team shown directly. With no team shown, the team is
	/// shown. A different team goes through ChangeTeam's hide-then-show. The same team while a team
	/// tween runs also goes to ChangeTeam, which then finishes that tween early. The same team with
	/// nothing running does nothing.
	/// </summary>
	private void SetHenchTeam( HenchTeamData newTeam ) {
		if( myMainHench != null ) {
            // hide MainHench and SubHench selected
            Despawn( LoadedMainHench );
            LoadedMainHench = null;
            myMainHench = null;

            if( mySubHench != null ) {
                Despawn( LoadedSubHench );
                LoadedSubHench  = null;
                mySubHench = null;
            }

            ShowTeam( newTeam );
        }
        else if( myCurTeam == null ) {
			ShowTeam( newTeam );
		}
		else if( !myCurTeam.IsEqual( newTeam ) ) {
			ChangeTeam( newTeam );
		}
		else if( myStartChangingHenchTeam ) {
			ChangeTeam( newTeam );
		}
	}

	/// <summary>
	/// One-shot resume handler: it clears the callback slot, then shows the preserved team if one
	/// was stored.
	/// </summary>
	public void OnEndOfHidingLeadHench( HenchTeamData changedTeam, HenchData[] changedHenchs, string customID = "" ) {
		OnEndOfChangeHench = null;
		if( myTeamPreservedToChange == null ) {
			return;
		}
		ShowTeam( myTeamPreservedToChange );
		myTeamPreservedToChange = null;
	}

	private HenchTeamData	myTeamPreservedToChange;

	/// <summary>
	/// With a team shown, the hench is parked in myLeadHenchPreservedToChange, the resume handler
	/// is hooked, and clearing CurTeam starts the team hide; OnEndHidingHenchTeam then invokes the
	/// handler, which shows the hench. Otherwise, a first hench is shown directly, a different ID
	/// or null swaps through ChangeHench, and the same ID is ignored.
	/// </summary>
	public void SetLeadHench( HenchUserData userData ) {
		if( myCurTeam != null ) {
			myLeadHenchPreservedToChange	= userData;
			OnEndOfChangeHench				= OnEndOfHidingTeamForLeadHench;
			CurTeam							= null;
		}
		else if( myMainHench == null ) {
			ShowLeadHench( userData );
		}
		else if( userData == null || myMainHench.ID != userData.ID ) {
			ChangeHench( userData, true );
		}
	}

	/// <summary>
	/// Invoked through OnEndOfChangeHench after the team is hidden; shows the parked lead hench and
	/// clears it.
	/// </summary>
	public void OnEndOfHidingTeamForLeadHench( HenchTeamData changedTeam, HenchData[] changedHenchs, string customID = "" ) {
		OnEndOfChangeHench = null;
		if( myLeadHenchPreservedToChange == null ) {
			return;
		}
		ShowLeadHench( myLeadHenchPreservedToChange );
		myLeadHenchPreservedToChange = null;
	}

	private HenchUserData	myLeadHenchPreservedToChange;
	/// <summary>
	/// Same flow as SetLeadHench, applied to the second slot.
	/// </summary>
	public void SetSubHench( HenchUserData userData ) {
		if( myCurTeam != null ) {
			mySubHenchPreservedToChange		= userData;
			OnEndOfChangeHench				= OnEndOfHidingTeamForSubHench;
			CurTeam							= null;
		}
		else if( mySubHench == null ) {
			ShowSubHench( userData );
		}
		else if( userData == null || mySubHench.ID != userData.ID ) {
			ChangeHench( userData, false );
		}
	}

	/// <summary>
	/// Invoked after the team is hidden; shows the parked sub hench and clears it.
	/// </summary>
	public void OnEndOfHidingTeamForSubHench( HenchTeamData changedTeam, HenchData[] changedHenchs, string customID = "" ) {
		OnEndOfChangeHench = null;
		if( mySubHenchPreservedToChange == null ) {
			return;
		}
		ShowSubHench( mySubHenchPreservedToChange );
		mySubHenchPreservedToChange = null;
	}

	private HenchUserData	mySubHenchPreservedToChange;

	/// <summary>
	/// Forwards to SetLeadHench; SetMaterialB forwards to SetSubHench.
	/// </summary>
	public void SetMaterialA( HenchUserData userData ) {
		SetLeadHench( userData );
	}

	public void SetMaterialB( HenchUserData userData ) {
		SetSubHench( userData );
	}

	/// <summary>
	/// Set while a team show, change or regrow tween runs; cleared by the team completion handlers.
	/// </summary>
	private bool	myStartChangingHenchTeam;

	/// <summary>
	/// Set while a single-hench scale tween runs; cleared by the hench completion handlers or by
	/// the Stop methods.
	/// </summary>
	private bool	myStartChangingHench;
	/// <summary>
	/// Town, team and arena views hide both platforms, the mix view shows both, and other views
	/// leave them to OnEndOfChangingView. Switches from town to team, town to arena, team to town
	/// and arena to town happen at once with no animation. Every other switch plays the target
	/// view's clip and sets myChangingView so Update can report completion.
	/// </summary>
	private void ChangeToView( HenchViewKind toView ) {
		if( toView == myCurViewKind ) {
			return;
		}

		if( toView == HenchViewKind.TOWN_VIEW || toView == HenchViewKind.TEAM_VIEW || toView == HenchViewKind.ARENA_VIEW ) {
			MainPlatform.localScale				= SubPlatform.localScale	= Vector3.zero;
		}
		else if( toView == HenchViewKind.MIX_VIEW ) {
			MainPlatform.localScale				= SubPlatform.localScale	= Vector3.one;
		}

		if( toView == HenchViewKind.TOWN_VIEW )
		{
			// Entering town always reloads the active team, whichever view it comes from.
			CurTeam = HenchTeamDataTable.Singleton.CurTeamData;
			if( myCurViewKind == HenchViewKind.TEAM_VIEW )
			{
				myCurViewKind = HenchViewKind.TOWN_VIEW;
				return;
			}
				
			if( myCurViewKind == HenchViewKind.ARENA_VIEW )
			{
				myCurViewKind = HenchViewKind.TOWN_VIEW;
				
				// Restores the town zoom after arena's 0.75.
				CameraForUI3DHench.orthographicSize = 0.65f;
				
				return;
			}
		}
		else if( toView == HenchViewKind.TEAM_VIEW )
		{
			if( myCurViewKind == HenchViewKind.TOWN_VIEW )
			{
				myCurViewKind = HenchViewKind.TEAM_VIEW;
				if( myCurTeam == null )
				{
					CurTeam = HenchTeamDataTable.Singleton.CurTeamData;
				}
				return;
			}
		}
		else if( toView == HenchViewKind.ARENA_VIEW )
		{
			if( myCurViewKind == HenchViewKind.TOWN_VIEW )
			{
				myCurViewKind = HenchViewKind.ARENA_VIEW;
				
				CameraForUI3DHench.orthographicSize = 0.75f;
				
				return;
			}

		}
		else if( toView >= HenchViewKind.STABLE_VIEW && toView <= HenchViewKind.EVOLVETOSTABLE_VIEW )
		{
			// Stable, mix, fuse and evolve views, values 2 to 8, hide the team labels and start
			// hiding the team models.
			ShowTeamInfoUIs( false );
			CurTeam = null;
		}


		// Speed is set on the clip state before playing; for a negative speed, the state's time
		// jumps to its length so the reversed playback runs from the end back to zero.
		myViewAnimation[ HenchViewAnimClip[ ( int )toView ].name ].speed = HenchViewAnimSpeed[ ( int )toView ];
		if( HenchViewAnimSpeed[ ( int )toView ] < 0 ) {
			myViewAnimation[ HenchViewAnimClip[ ( int )toView ].name ].time = myViewAnimation[ HenchViewAnimClip[ ( int )toView ].name ].length;
		}

		myCurViewKind = toView;

		// Removing the handler before adding it keeps exactly one subscription however many view
		// changes occur.
		OnEndOfChangeView -= OnEndOfChangingView;
		OnEndOfChangeView += OnEndOfChangingView;
		myChangingView = true;

		myViewAnimation.Play( HenchViewAnimClip[ ( int )toView ].name );
	}

	/// <summary>
	/// Synchronous spawn: puts the model on the UI camera's layer, parents it at the anchor's
	/// origin and applies the given start scale; callers pass zero so a tween can grow it.
	/// </summary>
	private GameObject SpawnAndMakeChild( string spawnName, GameObject parent, Vector3 initialScale ) {
		GameObject newCharacter	= AssetBundleManager.Singleton.Spawn( AssetVersionData.AssetBundleKind.ABKIND_HENCH, spawnName );
		NGUITools.SetLayer( newCharacter.gameObject, CameraForUI3DHench.gameObject.layer );
		newCharacter.transform.parent		= parent.transform;
		newCharacter.transform.localPosition	= Vector3.zero;
		newCharacter.transform.localScale		= initialScale;

		return newCharacter;
	}

	/// <summary>
	/// Ready callback for asynchronous spawning. Setting LoadedMainHench is what ends the polling
	/// loops, and the model is parked at zero scale until their tween runs.
	/// </summary>
	private void OnReadyToSpawnMainHench( GameObject loadedHench ) {
		LoadedMainHench	= loadedHench;
		NGUITools.SetLayer( LoadedMainHench.gameObject, CameraForUI3DHench.gameObject.layer );
		LoadedMainHench.transform.parent		= ParentMainHench.transform;
		LoadedMainHench.transform.localPosition	= Vector3.zero;
		LoadedMainHench.transform.localScale	= Vector3.zero;
	}

	/// <summary>
	/// Ready callback for the sub slot, with the same parking at zero scale.
	/// </summary>
	private void OnReadyToSpawnSubHench( GameObject loadedHench ) {
		LoadedSubHench	= loadedHench;
		NGUITools.SetLayer( LoadedSubHench.gameObject, CameraForUI3DHench.gameObject.layer );
		LoadedSubHench.transform.parent		= ParentSubHench.transform;
		LoadedSubHench.transform.localPosition	= Vector3.zero;
		LoadedSubHench.transform.localScale	    = Vector3.zero;
	}

	/// <summary>
	/// Null is ignored. The model is put back on the Default layer and its scale and position are
	/// reset before it is handed to AssetBundleManager, so a later spawn does not keep the UI
	/// camera layer.
	/// </summary>
	public void Despawn( GameObject target ) {
		if( target == null ) {
			return;
		}
		NGUITools.SetLayer( target, LayerMask.NameToLayer( "Default" ) );
		target.transform.parent.Rotate( Vector3.zero );
		target.transform.localScale	= Vector3.one;
		target.transform.position = Vector3.zero;
		AssetBundleManager.Singleton.Despawn( AssetVersionData.AssetBundleKind.ABKIND_HENCH, target );
	}

	/// <summary>
	/// Empty teams are ignored. A running hench tween is torn down first, while a running team
	/// tween adopts the team and lets StopChangingTeam finish. Otherwise models are spawned at zero
	/// scale, at once or asynchronously, and a short 0-to-1 tween grows both and ends in
	/// OnEndShowingHenchTeam with the team.
	/// </summary>
	private void ShowTeam( HenchTeamData team ) {
		if( team.GetMember( 0 ) == null && team.GetMember( 1 ) == null ) {
			return;
		}
		if( myStartChangingHench ) {
			StopShowingHench();
			StopChangingHench();
		}
		else if( myStartChangingHenchTeam ) {
			myCurTeam = team;
			StopChangingTeam( team );
			return;
		}

		// Asynchronous path: StartSpawning's return values decide whether the network block opens,
		// and ShowingTeam waits for the ready callbacks.
		if( team.GetMember( 0 ) == null && team.GetMember( 1 ) == null || AssetBundleManager.Singleton.MustUseStartSpawning ) {
			bool	firstReadyToOpenNetworkBlock	= false;
			bool	secondReadyToOpenNetworkBlock	= false;
			// Cleared first so the coroutine's null checks wait for the new models rather than
			// stale ones.
			LoadedMainHench	= LoadedSubHench	= null;
			if( team.GetMember( 0 ) != null ) {
				firstReadyToOpenNetworkBlock	= AssetBundleManager.Singleton.StartSpawning( AssetVersionData.AssetBundleKind.ABKIND_HENCH, team.GetMember( 0 ).HenchID, OnReadyToSpawnMainHench, false );
			}
			if( team.GetMember( 1 ) != null ) {
				secondReadyToOpenNetworkBlock	= AssetBundleManager.Singleton.StartSpawning( AssetVersionData.AssetBundleKind.ABKIND_HENCH, team.GetMember( 1 ).HenchID, OnReadyToSpawnSubHench, false );
			}

			if( firstReadyToOpenNetworkBlock || secondReadyToOpenNetworkBlock ) {
				OpenNetworkBlock();
			}
			StartCoroutine( ShowingTeam( team ) );
		}
		else {
			if( team.GetMember( 0 ) == null ) {
				LoadedMainHench	= null;
			}
			else {
				LoadedMainHench	= SpawnAndMakeChild( team.GetMember( 0 ).HenchID, ParentMainHench, Vector3.zero );
			}
			if( team.GetMember( 1 ) == null ) {
				LoadedSubHench	= null;
			}
			else {
				LoadedSubHench	= SpawnAndMakeChild( team.GetMember( 1 ).HenchID, ParentSubHench, Vector3.zero );
			}

			string	tweenName	= "ShowingHenchTeam";
			// Stopping any earlier tween of this name keeps two show tweens from writing the scale
			// at the same time.
			iTween.StopByName( tweenName );
			myStartChangingHenchTeam	= true;
			// A 0.01-second tween that calls OnUpdateShowingHenchTeam on each update; the team
			// travels along as the completion parameter.
			iTween.ValueTo( gameObject, iTween.Hash(
				"name",			tweenName,
				"from",			0.0f,
				"to",			1.0f, 
				"time",			0.01f,
				"onupdate",		"OnUpdateShowingHenchTeam",
				"onupdatetarget",	gameObject,
				"oncomplete",		"OnEndShowingHenchTeam",
				"oncompletetarget",	gameObject,
				"oncompleteparams",	team,
				"easetype",			iTween.EaseType.linear ) );
		}
	}

	/// <summary>
	/// Polls once per frame until every occupied slot has a loaded model, then closes the network
	/// block and starts the same grow tween as the synchronous path.
	/// </summary>
	private IEnumerator ShowingTeam( HenchTeamData team ) {
		while( team.GetMember( 0 ) != null && LoadedMainHench == null ) {
			yield return new WaitForEndOfFrame();
		}
		while( team.GetMember( 1 ) != null && LoadedSubHench == null ) {
			yield return new WaitForEndOfFrame();
		}

		CloseNetworkBlock ();
		string	tweenName	= "ShowingHenchTeam";
		iTween.StopByName( tweenName );
		myStartChangingHenchTeam	= true;
		iTween.ValueTo( gameObject, iTween.Hash(
			"name",			tweenName,
			"from",			0.0f,
			"to",			1.0f, 
			"time",			0.01f,
			"onupdate",		"OnUpdateShowingHenchTeam",
			"onupdatetarget",	gameObject,
			"oncomplete",		"OnEndShowingHenchTeam",
			"oncompletetarget",	gameObject,
			"oncompleteparams",	team,
			"easetype",			iTween.EaseType.linear ) );

		yield return null;
	}

	/// <summary>
	/// If a team tween is already running, StopChangingTeam finishes it early. Otherwise both
	/// models shrink from 1 to 0, and OnEndHidingHenchTeam receives the new team, or the current
	/// one when newTeam is null, and compares it with the current team.
	/// </summary>
	private void ChangeTeam( HenchTeamData newTeam ) {
		string	tweenName	= "ChangingHenchTeam";
		if( myStartChangingHenchTeam ) {
			StopChangingTeam( newTeam );
		}
		else {
			myStartChangingHenchTeam	= true;
			iTween.ValueTo( gameObject, iTween.Hash(
				"name",			tweenName,
				"from",			1.0f,
				"to",			0.0f, 
				"time",			0.01f,
				"onupdate",		"OnUpdateShowingHenchTeam",
				"onupdatetarget",	gameObject,
				"oncomplete",		"OnEndHidingHenchTeam",
				"oncompletetarget",	gameObject,
				"oncompleteparams",	newTeam == null?myCurTeam:newTeam,
				"easetype",			iTween.EaseType.linear ) );
		}
	}

	/// <summary>
	/// Cuts the shrink tween short. With no current team, any models are despawned when a team was
	/// passed, and the method returns either way. With a current team, missing models are respawned
	/// and the regrow tween starts from the main model's present scale.
	/// </summary>
	private void StopChangingTeam( HenchTeamData newTeam ) {
		string	tweenName	= "ChangingHenchTeam";
		iTween.StopByName( tweenName );
		//----------------------------------------------------------
		if( myCurTeam != newTeam && myCurTeam == null ) {
			if( LoadedMainHench != null ) {
				Despawn( LoadedMainHench );
				LoadedMainHench	= null;
			}
			if( LoadedSubHench != null ) {
				Despawn( LoadedSubHench );
				LoadedSubHench	= null;
			}
			return;
		}

		if( myCurTeam == null ) {
			return;
		}

		if( AssetBundleManager.Singleton.MustUseStartSpawning ) {
			bool	firstReadyToOpenNetworkBlock	= false;
			bool	secondReadyToOpenNetworkBlock	= false;

			if( LoadedMainHench == null ) {
				firstReadyToOpenNetworkBlock	= AssetBundleManager.Singleton.StartSpawning( AssetVersionData.AssetBundleKind.ABKIND_HENCH, newTeam.GetMember( 0 ).HenchID, OnReadyToSpawnMainHench, false );
			}
			if( LoadedSubHench == null && newTeam.GetMember( 1 ) != null ) {
				secondReadyToOpenNetworkBlock	= AssetBundleManager.Singleton.StartSpawning( AssetVersionData.AssetBundleKind.ABKIND_HENCH, newTeam.GetMember( 1 ).HenchID, OnReadyToSpawnSubHench, false );
			}

			if( firstReadyToOpenNetworkBlock || secondReadyToOpenNetworkBlock ) {
				OpenNetworkBlock();
			}
			StartCoroutine( StoppingChangingTeam( newTeam ) );
		}
		else {
			if( LoadedMainHench == null ) {
				LoadedMainHench = SpawnAndMakeChild( newTeam.GetMember( 0 ).HenchID, ParentMainHench, Vector3.zero );
			}
			if( LoadedSubHench == null && newTeam.GetMember( 1 ) != null ) {
				LoadedSubHench	= SpawnAndMakeChild( newTeam.GetMember( 1 ).HenchID, ParentSubHench, Vector3.zero );
			}
			// Scale before regrow: a model shrunk halfway to 0.5 regrows over (1 - 0.5) / 100 =
			// 0.005 seconds. The completion receives myCurTeam, not newTeam.
			Vector3		curLocalScale	= LoadedMainHench.transform.localScale;
			tweenName	= "ShowingHenchTeam";
			iTween.StopByName( tweenName );
			myStartChangingHenchTeam	= true;
			iTween.ValueTo( gameObject, iTween.Hash(
				"name",			tweenName,
				"from",			curLocalScale.x,
				"to",			1.0f, 
				"time",			( 1.0f - curLocalScale.x ) / OFFSET_HENCHINFO_LABEL,
				"onupdate",		"OnUpdateShowingHenchTeam",
				"onupdatetarget",	gameObject,
				"oncomplete",		"OnEndShowingHenchTeam",
				"oncompletetarget",	gameObject,
				"oncompleteparams",	myCurTeam,
				"easetype",			iTween.EaseType.linear ) );
		}
	}

	/// <summary>
	/// Asynchronous counterpart of the regrow branch in StopChangingTeam: it waits for the ready
	/// callbacks, closes the network block, then regrows from the main model's scale.
	/// </summary>
	private IEnumerator StoppingChangingTeam( HenchTeamData team ) {
		while( team.GetMember( 0 ) != null && LoadedMainHench == null ) {
			yield return new WaitForEndOfFrame();
		}
		while( team.GetMember( 1 ) != null && LoadedSubHench == null ) {
			yield return new WaitForEndOfFrame();
		}

		CloseNetworkBlock ();

		Vector3		curLocalScale	= LoadedMainHench.transform.localScale;
		string	tweenName	= "ShowingHenchTeam";
		iTween.StopByName( tweenName );
		myStartChangingHenchTeam	= true;
		iTween.ValueTo( gameObject, iTween.Hash(
			"name",			tweenName,
			"from",			curLocalScale.x,
			"to",			1.0f, 
			"time",			( 1.0f - curLocalScale.x ) / OFFSET_HENCHINFO_LABEL,
			"onupdate",		"OnUpdateShowingHenchTeam",
			"onupdatetarget",	gameObject,
			"oncomplete",		"OnEndShowingHenchTeam",
			"oncompletetarget",	gameObject,
			"oncompleteparams",	myCurTeam,
			"easetype",			iTween.EaseType.linear ) );

		yield return null;
	}

	/// <summary>
	/// Hides the team labels, then scales the model to one over 0.001 seconds; OnEndShowingHench
	/// receives the data and the slot flag to commit them.
	/// </summary>
	private void ShowHench( HenchUserData henchData, GameObject loadedHench, bool isLeadHench ) {
		string		tweenName	= isLeadHench ?"ShowingLeadHench":"ShowingSubHench";
		ShowTeamInfoUIs( false );
		iTween.StopByName( tweenName );
		myStartChangingHench	= true;
		iTween.ScaleTo( loadedHench, iTween.Hash(
			"name",			tweenName,
			"scale",		Vector3.one,
			"time",			0.001f,
			"oncomplete",		"OnEndShowingHench",
			"oncompletetarget",	gameObject,
			"oncompleteparams",	new object[] { henchData, isLeadHench },
			"easetype",		iTween.EaseType.linear ) );
	}

	/// <summary>
	/// Despawns both models and stops their show tweens; ShowTeam uses it to abandon a hench
	/// halfway through its show.
	/// </summary>
	private void StopShowingHench() {
		if( LoadedMainHench != null ) {
			Despawn( LoadedMainHench );
			LoadedMainHench	= null;
			iTween.StopByName( "ShowingLeadHench" );
		}
		if( LoadedSubHench != null ) {
			Despawn( LoadedSubHench );
			LoadedSubHench = null;
			iTween.StopByName( "ShowingSubHench" );
		}
		myStartChangingHench	= false;
	}

	/// <summary>
	/// Mirrors ShowTeam's two spawn paths for one model: asynchronous spawning with a coroutine
	/// that waits for OnReadyToSpawnMainHench, or a synchronous spawn at zero scale followed
	/// directly by ShowHench.
	/// </summary>
	private void ShowLeadHench( HenchUserData henchData ) {
		if( AssetBundleManager.Singleton.MustUseStartSpawning ) {
			LoadedMainHench	= null;
			if( AssetBundleManager.Singleton.StartSpawning( AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchData.HenchID, OnReadyToSpawnMainHench, false ) ) {
				OpenNetworkBlock();
			}
			StartCoroutine( ShowingLeadHench( henchData ) );
		}
		else {
			LoadedMainHench = SpawnAndMakeChild( henchData.HenchID, ParentMainHench, Vector3.zero );
			ShowHench( henchData, LoadedMainHench, true );
		}
	}

	/// <summary>
	/// Polls each frame until the ready callback fills the slot, then closes the network block and
	/// grows the model.
	/// </summary>
	private IEnumerator ShowingLeadHench( HenchUserData henchData ) {
		while( LoadedMainHench == null ) {
			yield return new WaitForEndOfFrame();
		}
		CloseNetworkBlock ();
		ShowHench( henchData, LoadedMainHench, true );
	}

	/// <summary>
	/// Same two spawn paths as ShowLeadHench, using the sub slot and its ready callback.
	/// </summary>
	private void ShowSubHench( HenchUserData henchData ) {
		if( AssetBundleManager.Singleton.MustUseStartSpawning ) {
			LoadedSubHench	= null;
			if( AssetBundleManager.Singleton.StartSpawning( AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchData.HenchID, OnReadyToSpawnSubHench, false ) ) {
				OpenNetworkBlock();
			}
			StartCoroutine( ShowingSubHench( henchData ) );
		}
		else {
			LoadedSubHench = SpawnAndMakeChild( henchData.HenchID, ParentSubHench, Vector3.zero );
			ShowHench( henchData, LoadedSubHench, false );
		}
	}

	private IEnumerator ShowingSubHench( HenchUserData henchData ) {
		while( LoadedSubHench == null ) {
			yield return new WaitForEndOfFrame();
		}
		CloseNetworkBlock ();
		ShowHench( henchData, LoadedSubHench, false );
	}

	/// <summary>
	/// Shrinks the slot's model to zero and passes OnEndHidingHench the hench to compare: the new
	/// one, or the shown one when newHench is null. With lead "3" shown, SetLeadHench(null) passes
	/// "3", the IDs match and the slot is emptied. SetLeadHench("5") passes "5", which differs, so
	/// "5" is shown next.
	/// </summary>
	private void ChangeHench( HenchUserData newHench, bool isLeadHench ) {
		string		tweenName	= isLeadHench ?"ChangingLeadHench":"ChangingSubHench";
		iTween.StopByName( tweenName );

		HenchUserData	showAgainHench = null;
		if( isLeadHench ) {
			if( newHench == null ) {
				showAgainHench = myMainHench;
			}
			else {
				showAgainHench = newHench;
			}
		}
		else {
			if( newHench == null ) {
				showAgainHench = mySubHench;
			}
			else {
				showAgainHench = newHench;
			}
		}
		myStartChangingHench	= true;
		iTween.ScaleTo( isLeadHench?LoadedMainHench:LoadedSubHench, iTween.Hash(
			"name",			tweenName,
			"scale",		Vector3.zero,
			"time",			0.001f,
			"oncomplete",		"OnEndHidingHench",
			"oncompletetarget",	gameObject,
			"oncompleteparams",	new object[] { showAgainHench, isLeadHench },
			"easetype",		iTween.EaseType.linear ) );
	}

	/// <summary>
	/// Despawns both models and stops their change tweens; ShowTeam pairs it with StopShowingHench.
	/// </summary>
	private void StopChangingHench() {
		if( LoadedMainHench != null ) {
			Despawn( LoadedMainHench );
			LoadedMainHench	= null;
			iTween.StopByName( "ChangingLeadHench" );
		}
		if( LoadedSubHench != null ) {
			Despawn( LoadedSubHench );
			LoadedSubHench	= null;
			iTween.StopByName( "ChangingSubHench" );
		}
		myStartChangingHench	= false;
	}

	//----------------------------------------------------------
	private void Rotate( Transform target, Vector2 dragDelta ) {
		target.Rotate( Vector3.up, dragDelta.x * -1.0f );
	}

	private void ResetRotation( Transform target ) {
		target.localEulerAngles	= Vector3.zero;
	}
	//----------------------------------------------------------
	public bool ShowTeamEditButton {
		get {
			return myShowTeamEditButton;
		}

		// Toggles the team title and the team labels together, skipping repeated values.
		set {
			if( value == myShowTeamEditButton ) {
				return;
			}

			UIWindow.ShowParentObject( ParentTeamTitle, value );
			ShowTeamInfoUIs( value );

			myShowTeamEditButton	= value;
		}
	}

	/// <summary>
	/// The title always follows show. In the team view, each hench label follows whether its model
	/// is loaded and ignores show. In other views both labels follow show, and the sub label also
	/// needs a loaded sub model.
	/// </summary>
	public void ShowTeamInfoUIs( bool show ) {
		UIWindow.ShowParentObject( ParentTeamTitle, show );
		UILabel labelLead	= GetUILabel( "label_leadHenchInfo" );
		UILabel labelSub	= GetUILabel( "label_subHenchInfo" );

		if( myCurViewKind == HenchViewKind.TEAM_VIEW ) {
			UIWindow.ShowParentObject( labelLead.gameObject, LoadedMainHench == null ? false : true );
			UIWindow.ShowParentObject( labelSub.gameObject, LoadedSubHench == null ? false : true );
		}
		else {
			UIWindow.ShowParentObject( labelLead.gameObject, show );
			UIWindow.ShowParentObject( labelSub.gameObject, LoadedSubHench == null ? false : show );
		
		}
	}

	/// <summary>
	/// Subscribed by ChangeToView; after animating into stable, fuse or evolve views, it shows the
	/// main platform and hides the sub one.
	/// </summary>
	private void OnEndOfChangingView( HenchViewKind newView ) {
		if( newView == HenchViewKind.STABLE_VIEW || newView == HenchViewKind.MIXTOSTABLE_VIEW ||
		    newView == HenchViewKind.FUSETOSTABLE_VIEW || newView == HenchViewKind.EVOLVETOSTABLE_VIEW ||
		    newView == HenchViewKind.FUSE_VIEW || newView == HenchViewKind.EVOLVE_VIEW ) {
			MainPlatform.localScale = Vector3.one;
			SubPlatform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// A level of 0 or below shows "?", a maxed level shows "Max" in yellow with a shadow, and
	/// otherwise level 5 shows "Lv5". Only the maxed branch changes color and effect.
	/// </summary>
	public void SetLevel( UILabel labelLevel, int levelNum, bool maxed = false ) {
		if( levelNum <= 0 ) {
			labelLevel.text			= "?";
		}
		else if( maxed ) {
			labelLevel.text			= "Max";
			labelLevel.color		= Color.yellow;
			labelLevel.effectStyle	= UILabel.Effect.Shadow;
		}
		else {
			labelLevel.text			= "Lv" + levelNum;
		}
	}

	/// <summary>
	/// Tween update handler: applies the tweened value as a uniform scale to whichever models
	/// exist.
	/// </summary>
	private void OnUpdateShowingHenchTeam( float value ) {
		Vector3		newLocalScale	= new Vector3( value, value, value );
		if( LoadedMainHench != null ) {
			LoadedMainHench.transform.localScale = newLocalScale;
		}
		if( LoadedSubHench == null ) {
			return;
		}
		LoadedSubHench.transform.localScale	= newLocalScale;
	}

	/// <summary>
	/// Team show completion: snaps the models to full size, commits the team and fills name, level,
	/// race, rarity and matchup sprites. It shows labels only in the town view, clears single-hench
	/// state, releases input and notifies listeners. Any view other than team, town or arena then
	/// returns to town.
	/// </summary>
	private void OnEndShowingHenchTeam( object param ) {
		if( LoadedMainHench != null ) {
			LoadedMainHench.transform.localScale = Vector3.one;
		}
		if( LoadedSubHench != null ) {
			LoadedSubHench.transform.localScale	= Vector3.one;
		}

		myCurTeam			= ( HenchTeamData )param;

		HenchUserData		userData	= myCurTeam.GetMember( 0 );
		if( userData != null ) {

			GetUILabel( "label_leadHenchInfo" ).text				= userData.Name;

			SetLevel( GetUILabel( "label_leadHenchLevel" ), userData.Level, userData.Level >= userData.MaxLevel );

			// Sprite names are the race enum in lowercase with an icon_ prefix.
			GetUISprite( "sprite_leadRunetype" ).spriteName			= "icon_" + userData.Race.ToString().ToLower();
			MainHenchRaritySetter.SetStars( (int)userData.Rarity );

			// Matchup icons use the types that GetAdvantageousType and GetDisadvantageousType
			// return for the lead's race.
			GetUISprite( "sprite_StrongOppRunetype" ).spriteName	= "icon_" + HenchData.GetAdvantageousType( userData.Race ).ToString().ToLower();
			GetUISprite( "sprite_WeakOppRunetype" ).spriteName	  = "icon_" + HenchData.GetDisadvantageousType( userData.Race ).ToString().ToLower();
		}
		userData	= myCurTeam.GetMember( 1 );
		if( userData != null ) {
			GetUILabel( "label_subHenchInfo" ).text	= userData.Name;
			SetLevel( GetUILabel( "label_subHenchLevel" ), userData.Level, userData.Level >= userData.MaxLevel );

			GetUISprite( "sprite_subRunetype" ).spriteName	= "icon_" + userData.Race.ToString().ToLower();
			SubHenchRaritySetter.SetStars( (int)userData.Rarity );
		}
		userData					= null;
		if( myCurViewKind == HenchViewKind.TOWN_VIEW ) {
			ShowTeamInfoUIs( true );
		}
		else {
			ShowTeamInfoUIs( false );
		}

		myMainHench = mySubHench = null;

		myStartChangingHenchTeam	= false;
		if( OnEndOfChangeHench != null ) {
			OnEndOfChangeHench( myCurTeam, null );
		}

		if( myCurViewKind != HenchViewKind.TEAM_VIEW && myCurViewKind != HenchViewKind.TOWN_VIEW &&
		    myCurViewKind != HenchViewKind.ARENA_VIEW ) {
			ViewKind = HenchViewKind.TOWN_VIEW;
		}
	}
	/// <summary>
	/// Team hide completion: despawns the models. When the requested team equals the current one or
	/// has no lead member, it ends with no team and notifies listeners with null; otherwise it
	/// shows the requested team.
	/// </summary>
	private void OnEndHidingHenchTeam( object param ) {
		Despawn( LoadedMainHench );
		LoadedMainHench	= null;
		if( LoadedSubHench != null ) {
			Despawn( LoadedSubHench );
			LoadedSubHench	= null;
		}
        ParentMainHench.transform.Rotate( Vector3.zero );
        ParentSubHench.transform.Rotate(Vector3.zero);
        HenchTeamData		newTeamData	= ( HenchTeamData )param;
		if( myCurTeam.IsEqual( newTeamData ) || newTeamData.GetMember( 0 ) == null ) {
			ShowTeamInfoUIs( false );
			myCurTeam				= null;
			myStartChangingHenchTeam	= false;
			if( OnEndOfChangeHench != null ) {
				OnEndOfChangeHench( myCurTeam, null );
			}
			return;
		}
		ShowTeam( ( HenchTeamData )param );
	}

	/// <summary>
	/// Hench show completion: snaps the model to full size, commits it to its slot, drops any team,
	/// releases input and notifies listeners with the lead hench's ID. A view requested earlier is
	/// applied if the window is open.
	/// </summary>
	private void OnEndShowingHench( object[] param ) {
		bool		isLeadHench	= ( bool )param[ 1 ];
		if( isLeadHench ) {
			LoadedMainHench.transform.localScale	= Vector3.one;
			myMainHench					= ( HenchUserData )param[ 0 ];
		}
		else {
			LoadedSubHench.transform.localScale		= Vector3.one;
			mySubHench					= ( HenchUserData )param[ 0 ];
		}
		myCurTeam				= null;
		myStartChangingHench	= false;
		if( OnEndOfChangeHench != null ) {
			OnEndOfChangeHench( null, null, MainHench.ID );
		}

		if( IsOpened && OpenWithChangeView != HenchViewKind.INVALID ) {
			ViewKind = OpenWithChangeView;
		}
	}

	// param[0] = HenchUserData, param[1] = isLeadHench
	private void OnEndHidingHench( object[] param ) {
		bool			isLeadHench	= ( bool )param[ 1 ];
		if( isLeadHench ) {
			Despawn( LoadedMainHench );
			LoadedMainHench	= null;
            ParentMainHench.transform.Rotate(Vector3.zero);
        }
		else {
			Despawn( LoadedSubHench );
			LoadedSubHench	= null;
            ParentSubHench.transform.Rotate(Vector3.zero);
        }

		HenchUserData	newData	= ( HenchUserData )param[ 0 ];
		if( ( isLeadHench && myMainHench.ID == newData.ID ) || ( !isLeadHench && mySubHench.ID == newData.ID ) ) {
			if( isLeadHench ) {
				myMainHench	= null;
			}
			else {
				mySubHench	= null;
			}

			myStartChangingHench	= false;

			if( OnEndOfChangeHench != null ) {
				OnEndOfChangeHench( null, null, newData.ID );
			}
			return;
		}
		if( isLeadHench ) {
			ShowLeadHench( newData );
		}
		else {
			ShowSubHench( newData );
		}
	}

	/// <summary>
	/// Clicks are ignored while the window is closed or a tween runs, and when the tutorial manager
	/// rejects them. The team edit button logs an analytics event, plays a sound, opens the team
	/// editor UI and switches to the TeamEdit screen.
	/// </summary>
	private void OnButtonClick( UIButton button ) {
		if( !myWindow.IsOpened || !CanGetInput )
         {
            return;
         }

        if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
        {
            return;
        }

        if ( button == GetUIButton ("Button_teamEdit") ) {
			AnalyticsManager.Singleton.TrackEventForReliance( "Home", 
			                                                    new string[] { "Team" }, 
			                                                    AnalyticsManager.RGACURRENCY.NONE, 
			                                                    null, 
			                                                    null );
			MasterAudio.PlaySound( "Menubutton" );
			UITeam.OpenUIForTeamEdit();
			ScreenManager.Singleton.changeScreen( ScreenManager.Screen.TeamEdit, null, true );
		}
	}

	/// <summary>
	/// Drags on a rotate button spin the matching model if it is loaded, under the same input
	/// gating as clicks.
	/// </summary>
	private void OnButtonDrag( UIButton button, Vector2 dragDelta ) {
		if( !myWindow.IsOpened || !CanGetInput )
         {
            return;
         }

        if (button == GetUIButton("button_rotateLeadHench") && LoadedMainHench != null ) {
			Rotate( LoadedMainHench.transform, dragDelta );
		}
		else if( button == GetUIButton( "button_rotateSubHench" ) && LoadedSubHench != null ) {
			Rotate( LoadedSubHench.transform, dragDelta );
		}
	}
}
