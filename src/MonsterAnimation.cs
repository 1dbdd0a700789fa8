/*
 * Plays a monster's action clips on its Animation component and runs a per-action callback once
 * when the clip stops. setAnimation records the state and builds the clip name from a prefix, this
 * GameObject's name and the action's suffix, then crossfades to it. Update polls isPlaying each
 * frame. Start fills default suffixes for five actions, overwriting any set earlier for them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterAnimation : MonoBehaviour {
	public delegate void AnimationEventCallBack();
	private Dictionary<ACTION, AnimationEventCallBack> myAnimationCallBack;

	public Animation ani;

	ACTION 		myCurAniState;
	ACTION		myLastAniState;

	// 애니메이션 실행 속도.
	public float AniSpeed = 1.7f;

	private Dictionary<ACTION, string> myAnimationName = null;
	private string curAnimationName = null;
	private string lastAnimationName = null;

	/// <summary>
	/// Set when the callback fires and reset by setAnimation, so each setAnimation yields at most
	/// one callback.
	/// </summary>
	bool IsCallAniCallback = false;

	

	void Awake()
	{
		myAnimationName = new Dictionary<ACTION,string>();
		myAnimationCallBack = new Dictionary<ACTION,  AnimationEventCallBack>();

		myCurAniState = ACTION.STAND;
		myLastAniState = ACTION.STAND;
	}

	void Init()
	{
		setAnimationName(ACTION.ATTACK, "_ski_attackunarmed");
		setAnimationName(ACTION.DEATH, "_bat_death");
		setAnimationName(ACTION.HEAL, "_bat_wound");
		setAnimationName(ACTION.SKILL, "_bat_critical");
		setAnimationName(ACTION.STAND, "_bat_stand");
	}

	public void setAnimationName(ACTION _action, string _name)
	{
		myAnimationName[_action] = _name;
	}

	public void setAnimationCallBack(ACTION _action, AnimationEventCallBack _callback)
	{
		myAnimationCallBack[_action] = _callback;
	}

	// Use this for initialization
	void Start () {
		Init ();
	}

	// Update is called once per frame
	void Update () {

		if (ani.isPlaying == false)
		{
			if (IsCallAniCallback) 
			{
				return;
			}

			if (myAnimationCallBack.ContainsKey (myCurAniState))
			{
				IsCallAniCallback = true;
				myAnimationCallBack [myCurAniState] ();
			}
		}

	}

	public void setAnimation( ACTION _action )
	{
		myLastAniState = myCurAniState;
		myCurAniState = _action;
		
		IsCallAniCallback = false;

		MakeAnimationName(myCurAniState);
		
		PlayAnimation();
	}

	void MakeAnimationName(ACTION _action)
	{
		if (ani == null)
		{
			return;
		}
		
		string monsterAni = "MM2_";
		string monsterAniOld = "mm2_";
		
		string monsterName = this.transform.name;
		// Actions with no suffix fall back to STAND's, so a STAND entry must exist.
		string actionName = myAnimationName.ContainsKey(_action) == false?  myAnimationName[ACTION.STAND]: myAnimationName[_action];

		string animationName = monsterAni + monsterName + actionName;

		// Tries the upper-case prefix first, then the lower-case one, and leaves the name empty if
		// neither clip exists.
		if (ani.GetClip (animationName) == null)
		{
			animationName = monsterAniOld + monsterName + actionName;
		}

		if (ani.GetClip (animationName) == null)
		{
			animationName = string.Empty;
		}

		// Only the attack clip gets AniSpeed.
		if( _action == ACTION.ATTACK )
		{
			if( ani.GetClip(animationName) != null)
			{
				ani[animationName].speed = AniSpeed;
			}
		}

		curAnimationName = animationName;
	}
	
	// 에니메이션 실행
	void PlayAnimation()
	{
		if ( ani != null && ani.GetClip(curAnimationName) != null )
		{
			ani.CrossFade(curAnimationName, 0.2f);
		}
	}

}
