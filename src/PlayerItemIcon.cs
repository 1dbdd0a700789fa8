/*
 * Shows an item flying across the screen and raises the item counter when it lands.
 * StartItemAnimation places and shows the sprite at StartPos, spawns the start effect and moves
 * the sprite to EndPos with iTween. iTween then calls EndAnimation, which raises the count, spawns
 * the end effect, hides the sprite and sets the flag read through getCompelete. Reset sets the
 * counter back to zero.
 */
using UnityEngine;

public class PlayerItemIcon : MonoBehaviour {
	
	public UISprite sprtItem; 
	
	public UISprite sprtItembyEnemy;
	
	public UILabel labelItemCount; 				// text of Item
	
	public Object effectAfterGetItem;
	
	public Object effectBeforeItem;
	
	private int nItemCount;
	public GameObject StartPos;
	public GameObject EndPos;
	
	/// <summary>
	/// Stays false while an item is in flight and becomes true once it has landed.
	/// </summary>
	private bool IsCompelete = false;
	
	public bool getCompelete{
		get {return IsCompelete;}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The flight time, in seconds.
	/// </summary>
	private float moveTime = 1.5f;
	
	public void StartItemAnimation() {
		
		sprtItembyEnemy.gameObject.transform.localPosition = new Vector3(StartPos.transform.localPosition.x,StartPos.transform.localPosition.y, StartPos.transform.localPosition.z);
		sprtItembyEnemy.gameObject.SetActive(true);
		
		IsCompelete = false;
		
		Vector3[] pathTemp = new Vector3[]{StartPos.transform.localPosition,EndPos.transform.localPosition};
		
		//이펙트를 추가합니다.
		MakeEffectBoforeGetItem(); 
		
		// iTween calls the private EndAnimation by its name on this object, so renaming that
		// method breaks the completion step.
		iTween.MoveTo(sprtItembyEnemy.gameObject, iTween.Hash("islocal",true,"path",pathTemp,"time",moveTime,"easetype",iTween.EaseType.easeInSine,"onComplete","EndAnimation","oncompletetarget",gameObject));
		
	}
	
	public void EnableIcon(){
		sprtItembyEnemy.gameObject.SetActive(false);
	}
	
	private void EndAnimation(){
		
		// The first item also turns on sprtItem; Reset does not turn it off again.
		if(nItemCount == 0){
			nItemCount++;
			sprtItem.enabled = true;
			labelItemCount.text = string.Format("x {0}",nItemCount);
		}
		else{
			nItemCount++;
			labelItemCount.text = string.Format("x {0}",nItemCount);
		}
		
		MakeEffectAfterGetItem();
		sprtItembyEnemy.gameObject.SetActive(false);
		IsCompelete = true;
	}
	
	private void MakeEffectAfterGetItem(){
		if(effectAfterGetItem==null) return;
		
		// Both effects are parented to this object and take its layer, so they draw in the same
		// UI. They are placed at EndPos or StartPos.
		GameObject effect = Instantiate(effectAfterGetItem) as GameObject;
		effect.transform.parent = gameObject.transform;
		effect.transform.localPosition = EndPos.transform.localPosition;
    	effect.transform.localScale = Vector3.one;
    	effect.transform.localEulerAngles = Vector3.zero;
    	NGUITools.SetLayer(effect, gameObject.layer);
		
	}
	
	private void MakeEffectBoforeGetItem(){
		if(effectBeforeItem == null) return;
		GameObject effect = Instantiate(effectBeforeItem) as GameObject;
		effect.transform.parent = gameObject.transform;
		effect.transform.localPosition = StartPos.transform.localPosition;
    	effect.transform.localScale = Vector3.one;
    	effect.transform.localEulerAngles = Vector3.zero;
    	NGUITools.SetLayer(effect, gameObject.layer);
	}
	
	public void Reset(){
		nItemCount = 0;
		labelItemCount.text = string.Format("x {0}",nItemCount);
	}
	
}
