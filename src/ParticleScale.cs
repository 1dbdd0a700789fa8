/*
 * Stretches a line renderer either horizontally or vertically, with a half-length of 480 divided
 * by the UI root height, minus 0.1. For example, a height of 960 gives 0.5 - 0.1 = 0.4, so the
 * line runs from -0.4 to 0.4.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class ParticleScale : MonoBehaviour {
    
    private const float DEFINE_DIVECE = 480f;
    
    public LineRenderer lineRenderer;
	
	public void setEffectLength(bool _isRow){
		
		float scale = (DEFINE_DIVECE / SystemConfig.UIRootManualHeight);
		scale -= 0.1f;
		
		if(_isRow) {
			lineRenderer.SetPosition(0, new Vector3(-scale, 0, 0.04f));
			lineRenderer.SetPosition(1, new Vector3(scale, 0, 0.04f));
		}
		else {
			lineRenderer.SetPosition(0, new Vector3(0, -scale, 0.04f));
			lineRenderer.SetPosition(1, new Vector3(0, scale, 0.04f));
		}
	}
}
