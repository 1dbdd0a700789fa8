/*
 * Spawns effect prefabs under a hench or material transform. StartHenchEvent and
 * StartMaterialEvent each look up the first EffectList entry of their kind. They instantiate its
 * effect, copy the target's layer onto it, and parent it at zero local position and rotation.
 */
using UnityEngine;
using System.Collections.Generic;
//이벤트 이펙트를 사용하기 위한 스크립틑.
//기본적으로 hench와 material에 붙는다.
public class AniEvent : MonoBehaviour {
	
	public enum KIND_EFFECT_EVENT{
		NOTHING,
		HENCH,
		MATERIAL
	}
	
	
	#region EffectEvent
	[System.Serializable]
	public class EffectEvent{
		public KIND_EFFECT_EVENT kindEffect;
		public GameObject effect;
		
		public EffectEvent(){
			kindEffect = KIND_EFFECT_EVENT.NOTHING;
			effect = null;
		}
	}
	/// <summary>
	/// Scans in list order and returns the first entry whose kind matches, so later entries of the
	/// same kind are ignored. Returns null when no entry matches, and the callers then spawn
	/// nothing.
	/// </summary>
	private EffectEvent getEffect(KIND_EFFECT_EVENT _kind){
		EffectEvent tempEvent = null;
		for(int ix = 0;ix < EffectList.Count;ix++){
			if(EffectList[ix].kindEffect == _kind){
				tempEvent = EffectList[ix];
				break;
			}
		}
		
		return tempEvent;
	}
	public List<EffectEvent> EffectList = new List<EffectEvent>();
	#endregion EffectEvent
	
	public Transform henchTransform;
	public Transform materialTransform;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void StartHenchEvent(){
		EffectEvent tempEvent = getEffect(KIND_EFFECT_EVENT.HENCH);
		if(tempEvent == null) return;
		ZENTATROLogger.Log("make henchEvent effect");
		// Each call makes a new instance, and nothing here removes it. The layer is copied before
		// parenting so the effect and its children share the hench's layer.
		GameObject obj = Object.Instantiate(tempEvent.effect) as GameObject;
		NGUITools.SetLayer(obj, henchTransform.gameObject.layer);
		obj.transform.parent = henchTransform; 
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localEulerAngles = Vector3.zero;
	}
	public void StartMaterialEvent(){
		EffectEvent tempEvent = getEffect(KIND_EFFECT_EVENT.MATERIAL);
		if(tempEvent == null) return;
		ZENTATROLogger.Log("make materialEvent effect");
		GameObject obj = Object.Instantiate(tempEvent.effect) as GameObject;
		NGUITools.SetLayer(obj, materialTransform.gameObject.layer);
		obj.transform.parent = materialTransform;
		obj.transform.localPosition = Vector3.zero; 
		obj.transform.localEulerAngles = Vector3.zero;
		
	}
}
