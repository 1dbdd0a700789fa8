using UnityEngine;

public class UIAdaptableScreenForUIRoot : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		UIRoot _uiRoot = GetComponent<UIRoot>();
		// Scaling is set once at Start from the cached aspect height.
		if(_uiRoot != null)
		 _uiRoot.manualHeight = (int)SystemConfig.UIRootManualHeight;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
