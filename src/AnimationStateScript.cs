using UnityEngine;
using System.Collections.Generic;

//에니메이션 이벤트를 처리하기 위한 스크립트
public class AnimationStateScript<TKey, TValue>{
	private Dictionary<TKey, TValue> myAnimationName;
	private Dictionary<TKey, AnimationEventCallBack> myAnimationCallBack;
	
	private TKey myCurAniState;
	private TKey myLastAniState;
	private TValue curAnimationName;
	private TValue lastAnimationName;
	private Animation myAni;
	
	public MakeAnimationName makeAnimationNameDelegate;
	
	/// <summary>
	/// Animation을 컨트롤 하는 델리게이트 <see cref="AnimationEventCallBack"/>
	/// </summary>
	public delegate void AnimationEventCallBack();
	
	/// <summary>
	/// 애니메이션을 만드는 델리게이트 <see cref="MakeAnimationName"/>
	/// </summary>
	/// <returns>
	/// The animation name.
	/// 키를 통해 에니메이션 이름을 만드는 델리게이트
	/// </returns>
	/// <param name='_key'>
	/// _key. 키 값
	/// </param>
	public delegate TValue MakeAnimationName(TKey _key);
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AnimationStateScript`2"/> class.
	/// </summary>
	/// <param name='_Ani'>
	/// _ Ani.
	/// </param>
	public AnimationStateScript(ref Animation _Ani){
		myAnimationName = new Dictionary<TKey, TValue>();
		myAnimationCallBack = new Dictionary<TKey, AnimationEventCallBack>();
		makeAnimationNameDelegate = null;
		curAnimationName = default(TValue);
		myAni = _Ani;
	}
	
	public TKey getCurAniState{get{return myCurAniState;}}
	
	/// <summary>
	/// True when the current and previous keys match, i.e. the last call did not change state.
	/// </summary>
	public bool IsPlay(){
		if(myCurAniState.Equals(myLastAniState)){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The first name set for a key wins; later calls with the same key are ignored.
	/// </summary>
	public void setAnimationName(TKey _key, TValue _value){
		if(!myAnimationName.ContainsKey(_key)){
			myAnimationName[_key] = _value;
		}
	}
	
	/// <summary>
	/// The first callback for a key wins, as with names.
	/// </summary>
	public void setAnimationCallBack(TKey _key, AnimationEventCallBack _callback){
		if(!myAnimationCallBack.ContainsKey(_key)){
			myAnimationCallBack[_key] = _callback;
		}
	}
	
	public void PlayAnimationCallBack(TKey _key){
		if(myAnimationCallBack.ContainsKey(_key)){
			myAnimationCallBack[_key]();
		}
	}
	
	/// <summary>
	/// Returns the default value for an unknown key instead of throwing.
	/// </summary>
	public TValue getAnimationName(TKey _key){
		if(myAnimationName.ContainsKey(_key)){
			return myAnimationName[_key];
		}
		else{
			TValue temp = default(TValue);
			return temp;
		}
	}
	
	/// <summary>
	/// Sets the animation.
	/// </summary>
	/// <param name='_key'>
	/// _key.
	/// </param>
	public void setAnimation(TKey _key){
		myLastAniState = myCurAniState;
		myCurAniState = _key;
		lastAnimationName = curAnimationName;
		if(makeAnimationNameDelegate != null){
			curAnimationName = makeAnimationNameDelegate(myCurAniState);
		}
		else{
			curAnimationName = myAnimationName[myCurAniState];
		}
		myAni.CrossFade(curAnimationName.ToString(), 0.2f);
	}
	
	/// <summary>
	/// Inits the animation state.
	/// </summary>
	/// <param name='_key'>
	/// _key.
	/// </param>
	public void InitAnimationState(TKey _key){
		myCurAniState = _key;
		myLastAniState = _key;
	}
	
	public TValue getAnimationFullName(){
		return curAnimationName;
	}
}
