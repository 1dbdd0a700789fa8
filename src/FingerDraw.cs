/*
 * Keeps a growing array of world-space points for a drawn stroke and copies it into the attached
 * LineRenderer only when SetPoint runs. DrawLine() samples the mouse on a timer, DrawLine(Vector3)
 * appends evenly spaced segments, DrawLineInput bends the last segment toward the mouse, and
 * DeleteLine stops sampling and clears the points.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class FingerDraw : MonoBehaviour {
	private LineRenderer myLineRenderer;
	private Vector3[] myPoints;
	public int countPoints = 3;
	// Use this for initialization
	void Start () {
		myPoints = null;
		myLineRenderer = GetComponent<LineRenderer>();
		myLineRenderer.SetWidth(0.1f, 0.1f);
	}
	
	/// <summary>
	/// Rebuilds every vertex from myPoints; a null array (before drawing or after DeleteLine) shows
	/// zero vertices.
	/// </summary>
	public void SetPoint(){
		if(myPoints != null){
			myLineRenderer.SetVertexCount(myPoints.Length);
			for(int i = 0; i < myPoints.Length; i++)
			{
				myLineRenderer.SetPosition(i, myPoints[i]);
			}
		}else{
			myLineRenderer.SetVertexCount(0);
		}
	}
	public void DrawLine(){
		// Samples the mouse about every 0.019 s until CancelInvoke; calling this twice schedules
		// two repeating invokes.
		InvokeRepeating("AddPoint", 0.01f, 0.019f);
	}
	
	public void DrawLine(Vector3 pos){
		// Drops the last four points first; with countPoints = 3 that is exactly the mouse segment
		// (3 inserted points plus the mouse point) the previous call appended.
		if(myPoints != null && myPoints.Length > 4){
			Vector3[] newReamin = new Vector3[myPoints.Length - 4];
			for(int i = 0; i < newReamin.Length; i++){
				newReamin[i] = myPoints[i];
			}
			myPoints = new Vector3[newReamin.Length];
			myPoints = newReamin;
		}
		AddPoint(pos, countPoints);
		AddPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition), countPoints);
	}
	
	public void DrawLineInput(){
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if(myPoints != null){
			if(myPoints.Length < 5){
				return;
			}
			// Rebuilds the last four points as a straight run from the fifth-from-last point to
			// the mouse; with countPoints = 3 they sit at 1/4, 2/4, 3/4 of the way, then the
			// mouse.
			Vector3 dir = (pos - myPoints[myPoints.Length - 5]).normalized;
			float dis = Vector3.Distance(pos, myPoints[myPoints.Length - 5]);
			int i = 0;
			for(i = myPoints.Length - 4; i < myPoints.Length - 1; i++){
				myPoints[i] = myPoints[i - 1] + dir*(dis/(countPoints + 1));
			}
			myPoints[i] = pos;
		}
	}
	
	public void BackLine(){
		// More than eight points are needed, so a trim leaves at least five, the minimum
		// DrawLineInput works on.
		if(myPoints != null && myPoints.Length > 8){
			Vector3[] newReamin = new Vector3[myPoints.Length - 4];
			for(int i = 0; i < newReamin.Length; i++){
				newReamin[i] = myPoints[i];
			}
			myPoints = new Vector3[newReamin.Length];
			myPoints = newReamin;
		}
	}
	
	public void DeleteLine(){
		// CancelInvoke stops every invoke on this component; the old line stays visible until
		// SetPoint runs.
		CancelInvoke();
		myPoints = null;
	}
	
	void AddPoint(){
		int i = 0;
		Vector3[] newPoints;

		if(myPoints == null){
			newPoints = new Vector3[1];
		}else{
			newPoints = new Vector3[myPoints.Length + 1];
			for(i = 0; i < myPoints.Length; i++)
			{
				newPoints[i] = myPoints[i];
			}
		}
		Vector3 pos = Input.mousePosition;
		// For ScreenToWorldPoint, z is the distance from the camera.
		pos.z = -1f;
		newPoints[i] = Camera.main.ScreenToWorldPoint(pos);
		
		myPoints = new Vector3[newPoints.Length];
		myPoints = newPoints;
	}
	
	void AddPoint(Vector3 pos){
		int i = 0;
		Vector3[] newPoints;
		if(myPoints == null){
			newPoints = new Vector3[1];
		}else{
			newPoints = new Vector3[myPoints.Length + 1];
			for(i = 0; i < myPoints.Length; i++){
				newPoints[i] = myPoints[i];
			}
		}
		Debug.Log(pos);
		newPoints[i] = pos;
		myPoints = new Vector3[newPoints.Length];
		myPoints = newPoints;
	}
	
	void AddPoint(Vector3 pos, int n){
		int i = 0;
		Vector3[] newPoints;
		if(myPoints == null){
			newPoints = new Vector3[1];
		}else{
			// Inserts n evenly spaced points, then pos: last (0,0,0), pos (4,0,0), n = 3 gives
			// step 4/4 = 1, appending x = 1, 2, 3, 4.
			Vector3 dir = (pos - myPoints[myPoints.Length - 1]).normalized;
			float dis = Vector3.Distance(pos, myPoints[myPoints.Length - 1]);
			newPoints = new Vector3[myPoints.Length + n + 1];
			// Stops one short of the end, leaving i at the last index for pos.
			for(i = 0; i < newPoints.Length - 1; i++){
				if(i > myPoints.Length - 1){
					newPoints[i] = newPoints[i - 1] + dir*(dis/(n + 1));
				}else{
					newPoints[i] = myPoints[i];
				}
			}
		}
		newPoints[i] = pos;
		myPoints = new Vector3[newPoints.Length];
		myPoints = newPoints;
	}
}
