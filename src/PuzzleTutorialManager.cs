/*
 * Drives a game tutorial as a finite-state machine held by the shared FSMManager, with this
 * component as its one client. On Start the first instance becomes the singleton, feeds the
 * TypedFiniteStateSetter components on its GameObject into FSMManager in sorted order, and parks
 * on the empty state. ProcessTutorial then switches to a quest's start state, and Update runs that
 * state each frame while a tutorial is in progress. The UI, rune, mouse and button handlers pass
 * input on to the current state and return whether the state consumed it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FiniteStateMachine;

/*
 * 튜토리얼도 FSM으로 구성해보기 위해 만들어본 클래스. 해보면 쉽다 :D
 * PuzzleTutorialManager 는 게임당 딱 하나만 존재해야 의미있다.
 */
public class PuzzleTutorialManager : MonoBehaviour, FSMClient
{
	static PuzzleTutorialManager mySingleton = null;
	private TypedFiniteState myCurrentState = null;
	private TypedFiniteState myPreviousState = null;
	private float myPassedTime = 0.0f;

	public FiniteStateMachine.TypedFiniteState CurrentState { get { return myCurrentState; } set { myCurrentState = value; } }
	public FiniteStateMachine.TypedFiniteState PreviousState { get { return myPreviousState; } set { myPreviousState = value; } }
	public float PassedTime { get { return myPassedTime; } set { myPassedTime = value; } }
	public static PuzzleTutorialManager Singleton { get { return mySingleton; } }

	public bool Initialized = false;
	public bool IsTutorialInProgress = false;

	void Start()
	{
		// A second manager removes only its own component, not the GameObject, and never registers
		// any states.
		if (null != mySingleton) // 이미 PuzzleTutorialManager가 있으면...
		{
			Destroy(this);
			return;
		}
		else
		{
			mySingleton = this;
		}

		myCurrentState = myPreviousState = null;

		RunFSMManager();
			
		// This is set last, so ProcessTutorial and Update ignore calls until every state is
		// registered.
		Initialized = true;
	}
	void OnDestory()
	{
		// Only the live instance may clear the static reference, so a rejected duplicate cannot
		// unset it.
		if( mySingleton != this )
			return;
		
		mySingleton = null;
		IsTutorialInProgress = Initialized = false;
	}

	void Update()
	{
		if (false == Initialized ||
			false == IsTutorialInProgress)
			return;
	
		FSMManager.Singleton.ExecuteState( this );
		// Time accumulates only on frames where the state was actually executed.
		myPassedTime += Time.deltaTime;
	}

	public void ProcessTutorial( string CurrentTutorialQuestID )
	{
		if( false == Initialized )
			return;

		if( null == MainTutorialManager.Singleton )
			return;
		
		if (string.IsNullOrEmpty(CurrentTutorialQuestID))
		{
			ZENTATROLogger.Log("No more tutorial for now");
			IsTutorialInProgress = false;
			FSMManager.Singleton.SetState( this, EmptyState.EMPTY_STATE_TYPENAME );
			return;
		}
		
		// For example, quest ID "3" gives the state name "Tutorial_3_Start". An unregistered name
		// is logged, and the current state and the progress flag stay as they were.
		string _tutorialStateTypename = string.Format("Tutorial_{0}_Start", CurrentTutorialQuestID);
		if( false == FSMManager.Singleton.ContainsState( _tutorialStateTypename, this ) )
		{
			ZENTATROLogger.Log( "Don't have state : " + _tutorialStateTypename, ZENTATROLogger.LEVEL.ERROR );
			return;					
		}

		IsTutorialInProgress = true;
		FSMManager.Singleton.SetState( this, _tutorialStateTypename );
	}
	
	void RunFSMManager()
	{
		List<TypedFiniteStateSetter> _stateSetterList = new List<TypedFiniteStateSetter>(GetComponents<TypedFiniteStateSetter>());
		
		// Setters run in the order TypedFiniteStateSetter.Comparer gives, and each one calls Set
		// before feeding its states to FSMManager for this client.
		_stateSetterList.Sort( TypedFiniteStateSetter.Comparer );
		for( int i = 0; i < _stateSetterList.Count; i++ )
		{
			_stateSetterList[i].Set();
			_stateSetterList[i].FeedState( FSMManager.Singleton, this );
		}
		
		FSMManager.Singleton.SetState( this, EmptyState.EMPTY_STATE_TYPENAME );
	}
	
	public bool OnOpenUI( UIWindow uiToOpen )
	{
		// true marks a window being opened, and false (in OnCloseUI) one being closed. The result
		// is FSMManager's answer, passed back unchanged.
		if( FSMManager.Singleton.OnEvent( this, true, uiToOpen ) )
			return true;
		
		return false;
	}

	public bool OnCloseUI( UIWindow uiToClose )
	{
		if( FSMManager.Singleton.OnEvent( this, false, uiToClose ) )
			return true;
		
		return false;
	}
	
	public bool OnRuneClick( Rune _rune )
	{
		// 루트, 룬 클릭 후 앞으로 진행, 이전으로 회귀
		if( FSMManager.Singleton.OnGUIEvent( this, _rune, null ) )
			return true;

		return false;
	}

	public bool OnMouseEvent( EventType mouseEvent )
	{
		if( FSMManager.Singleton.OnMouseEvent( this, mouseEvent ) )
				return true;

		return false;
	}
	
	public bool OnButtonClick( UIWindow window, UIButton button )
	{
		// 버튼 클릭 후 앞으로 진행, 이전으로 회귀
		if( FSMManager.Singleton.OnGUIEvent( this, button, window ) )
			return true;
		
		return false;
	}
}
