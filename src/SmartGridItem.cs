/*
 * Each frame, turns the objectItems on while this widget lies within the clip area of its parent
 * scroll view's panel, and off otherwise. Start caches the panel and the widget's bounds relative
 * to it, and UpdateBounds captures those bounds again.
 */
using UnityEngine;

public class SmartGridItem : MonoBehaviour {
	private UIPanel Panel;
	private Bounds DesireBounds;
	public GameObject[] objectItems;

	// Use this for initialization
	void Start () {
		UIScrollView temp = NGUITools.FindInParents<UIScrollView>(gameObject);
		if(temp != null) {
			Panel = temp.panel;
			DesireBounds = NGUIMath.CalculateRelativeWidgetBounds(Panel.transform, transform);
		} else
			ZENTATROLogger.Log("Can't found draggablePanel", ZENTATROLogger.LEVEL.ERROR);
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Panel != null) {
			Vector3 ConstraintOffset = Panel.CalculateConstrainOffset(DesireBounds.min, DesireBounds.max);
			// Items stay visible while the shift needed to fit the bounds is at most one widget
			// height: height 80 with offset 60 shows them, offset 120 hides them.
			if(Mathf.Abs(ConstraintOffset.y) <= DesireBounds.size.y)
				for(int i = 0; i < objectItems.Length; i++) 
					objectItems[i].SetActive(true);
			else
				for(int i = 0; i < objectItems.Length; i++) 
					objectItems[i].SetActive(false);
		}
	}

	public void UpdateBounds () {
		if(gameObject != null)
			DesireBounds = NGUIMath.CalculateRelativeWidgetBounds(Panel.transform, transform);
	}
}
