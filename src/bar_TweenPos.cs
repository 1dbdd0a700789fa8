/*
 * Loops this object's position tween toward a marker and re-targets it every frame. Each frame the
 * marker is briefly parented to progressbar to read its position there, then returned to fg at a
 * fixed offset.
 */
using UnityEngine;

public class bar_tweenPos : MonoBehaviour
{
	public Transform progressbar;
	public Transform fg;
	public Transform marker;
	public float dur;
	
	private TweenPosition tween;
	
	void Start (){
		// The random 0.25–0.75 s extra is added once. Unity calls OnEnable before Start on first
		// enable, so the first tween uses the unadjusted duration.
		dur += Random.Range( 0.25f, 0.75f );
	}
	void OnEnable (){
		transform.localPosition = Vector3.zero;
		tween = TweenPosition.Begin(gameObject, dur, marker.position);
		tween.style = UITweener.Style.Loop;
		tween.method = UITweener.Method.EaseIn;
	}
	void OnDisable (){
		if(tween)
			Destroy(tween);
	}

	void Update (){
		if(tween){
			marker.parent = progressbar;
			tween.to = marker.localPosition;
			marker.parent = fg;
			marker.localPosition = new Vector3( 0, 0.8f, 0);
		}
	}
}
