/*
 * Draws the player's input path as a 2D VectorLine, puts marker objects at its start and bends,
 * and keeps separate laser lines for bomb effects. Each input position goes from world to screen
 * through the main camera, then into this transform's local space, and is stored in a fixed
 * 500-slot buffer with one color per segment. AddPoint runs after each input and BackPoint before
 * each undo, which keeps pointList in step with the bends. Start must run before any input,
 * because it finds the puzzle_ui camera that markers are placed with.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LineDraw : MonoBehaviour {
	public Material lineMaterial;
	public Material laserMaterial;
	public bool lineWidthPingpong = false;	// 라인 굵기 변화
	public bool lineSpring = false;	// 라인 스프링 효과

//	 * 실제 그려지게 될 라인의 두께값을 지정한다.
	public float lineWidth = 12.0f;

	public Object obj_point;
	
	/// <summary>
	/// One marker per start or bend of the line, in input order; only the last entry is ever moved
	/// or removed.
	/// </summary>
	private List<GameObject> pointList = new List<GameObject>();

	// 라인 텍스쳐
	public Texture2D line1;
	public Texture2D line2;
	public Texture2D line3;

	private VectorLine line;

	/// <summary>
	/// Also the slot the next point is written to; Draw keeps a copy of the last point in that
	/// slot.
	/// </summary>
	private int index;	// 현재 몇번홈까지 입력되었는가(개수)

	private bool isInput = false;	// 라인 생성이 되었는가?

	Color currentColor;	// 라인 컬러

	Vector2[] linePoints;
	Color[] lineColors;

	/// <summary>
	/// First camera on the puzzle_ui layer; CreatedPoint and ChangedPos use it to turn line
	/// positions back into world positions.
	/// </summary>
	Camera myPuzzleUICam;

	//	bomb Field-----------------------------------------------------------

	class BombLaserLine
	{
		public VectorLine laserLine;		// 레이저 라인.
		public Vector2[] laserLinePos;		// 라인 위치.
		/// <summary>
		/// Keeps only x and y of the given positions and builds a two-point white line; a scene
		/// object named BoardEffectParent must exist to parent it under.
		/// </summary>
		public BombLaserLine(string _name, Vector3 _startPos, Vector3 _endPos, Material _material, float _lineWidth)
		{
			// Laser Line.
			laserLinePos = new Vector2[2];
			
			// StartPos.
			Vector2 startPos = new Vector2(_startPos.x, _startPos.y);
			laserLinePos[0] = startPos;

			// EndPos.
			Vector2 endPos = new Vector2(_endPos.x, _endPos.y);
			laserLinePos[1] = endPos;

			//라인 생성.
			laserLine = new VectorLine(_name, laserLinePos, Color.white,_material, _lineWidth);
			laserLine.vectorObject.transform.parent = GameObject.Find("BoardEffectParent").transform;

			// 스프라이트 쉬트로 설정.
			laserLine.vectorObject.AddComponent("SpriteSheet");
		}
	}
	List<BombLaserLine> laserLineList = new List<BombLaserLine>();	//  bobm laser Line List.
	//------------------------------------------------------------------------

	// Use this for initialization
	void Start () 
	{
		int layer = LayerMask.NameToLayer("puzzle_ui");
		
		for (int index = 0; index < Camera.allCameras.Length; index++)
		{
			if (Camera.allCameras[index] == null || Camera.allCameras[index].gameObject.layer != layer)
				continue;
			
			myPuzzleUICam = Camera.allCameras[index];
			break;
		}

		// Scaled once here, before SetLine builds the line, so every later width (x2, x3, x20) is
		// scaled too; 12 with a factor of 1.5 gives 18.
		lineWidth = lineWidth * SystemConfig.FactorResolution;
		Vector.SetCamera ();
		Vector.cam.gameObject.layer = layer;
		Vector.cam.depth = Camera.main.depth + 0.5f;

		SetLine();

		if( lineWidthPingpong ) 
		{
			StartCoroutine (Pingpong(true));
		}
	}

	// GC처리.
	void OnDestroy()
	{
		if (Vector.cam != null)
		{
			Destroy(Vector.cam.gameObject);
			Vector.cam = null;
		}
	}

	public void SetLine()
	{
		Vector.DestroyLine (line);
		linePoints = new Vector2[500];
		for (int i = 0; i < linePoints.Length; i++) {
			linePoints [i] = new Vector2 ();
		}
		currentColor = Color.white;
		// One color per segment between neighbouring points (499 for 500); Color's default value
		// is transparent, so unused segments stay invisible.
		lineColors = new Color[linePoints.Length - 1];
		for (int i = 0; i < index; i++) {
			lineColors [i] = Color.clear;
		}

		line = new VectorLine ("Line", linePoints, lineColors, lineMaterial, lineWidth);

		isInput = false;
		index = 0;
	}

	public void SetColor(int count)
	{
		if (count >= 10)
		{
			currentColor=Color.white;
		}
		else if (count >= 8)
		{
			currentColor=Color.white;
		}
		else if (count >= 6)
		{
			currentColor=Color.white;
		}
		else
		{
			currentColor=Color.white;
		}
		
		for (int i = 0; i < index; i++) {
			lineColors [i] = currentColor;
		}

		Vector.SetColors (line, lineColors);
	}

	// 카운트에 따른 굵기 값
	public void SetWidth(int count)
	{
		// Spring and pingpong set the width themselves, so this returns when either is on; count
		// does not affect the result.
		if (lineSpring == true || lineWidthPingpong == true)
			return;
		
		lineMaterial.mainTexture = line1;

		line.lineWidth  = lineWidth * 3;
		ChangedPointSize (1f);
	}

	// add point
	public void InputLine(Vector3 pos)
	{
		lineColors [index] = currentColor;
        
        // Lands in the same local space as the transform passed to Vector.DrawLine.
        pos = Camera.main.WorldToScreenPoint(pos);
        pos = transform.InverseTransformPoint(pos);

        linePoints[index ++] = pos;
        
		// Once index reaches the last slot of the line's point array, it steps back one and clears
		// that segment, so the final slot stays free for Draw's trailing copy and later inputs
		// overwrite the same last point.
		if (index == (line.points2.Length-1)) 
		{
			index--;
			lineColors[index] = Color.clear;
		}
		
        Vector.SetColors (line, lineColors);
        
		isInput = true;

		if (lineSpring == true)
		{
			StartCoroutine (Spring());
		}
		
		AddPoint ();
	}

	public void BackLine()
	{
		// BackPoint compares the last three points, so it runs before they change; the copy at
		// index then moves down and index steps back, which needs at least one point.
		BackPoint ();

		linePoints [index - 1] = linePoints [index];
		linePoints [index] = new Vector2 ();
		lineColors [index - 1] = Color.clear;

		Vector.SetColors (line, lineColors);
		
		index--;

		if (lineSpring == true)
		{
			StartCoroutine (Spring());
		}
	}
	

	// 선분 그리기
	public void Draw(bool isCom = false)
	{
		if (!isInput || index == 0)
			return;

		// Copies the last point into the free slot so the trailing segment has zero length; with
		// index 3, slot 3 gets point 2.
		linePoints[index] = linePoints[index-1];

		Vector.DrawLine (line, transform);
	}

	public void Delete()
	{
		SetLine ();
		DeletePoints ();
	}
	
	// 라인 굵기 변화
	IEnumerator Pingpong(bool isOut = true)
	{
		// Each call waits half a second, sets double or base width and starts the opposite call,
		// so the width keeps alternating (18, 36, 18...).
		yield return new WaitForSeconds(0.5f);

		if (isOut) 
		{
			line.lineWidth = lineWidth * 2f;

			StartCoroutine(Pingpong(false));
		} 
		else 
		{
			line.lineWidth = lineWidth;
			
			StartCoroutine(Pingpong(true));
		}

	}
	
	// 스프링 같은 느낌을 출력
	public IEnumerator Spring()
	{
		// Overlapping calls each restore the base width after their own 0.2 second delay.
		line.lineWidth  = lineWidth * 3f;
		yield return new WaitForSeconds(0.2f);
		line.lineWidth  = lineWidth;
	}

	// 점착가이드 출력
	public void AddPoint()
	{
		// index already counts the new point: the first and second points each get a marker, and
		// later points compare the directions of the last two segments.
		if (index < 2) 
		{
			// 라인을 처음 그림.
			CreatedPoint(0);
		}
		else if (index < 3) 
		{
			CreatedPoint(1);
		}
		else 
		{
			//(after,curr,next)
			Vector2 after=linePoints[index-3];
			Vector2 curr=linePoints[index-2];
			Vector2 next=linePoints[index-1];

			Vector2 ac=(curr - after).normalized;
			Vector2 an=(next - curr).normalized;

			// Equal normalized directions mean a straight run, so the last marker slides to the
			// new point; (0,0),(10,0),(20,0) both give (1,0), moving the marker from (10,0) to
			// (20,0).
			if( ac == an )
			{
				ChangedPos( pointList.Count-1, index-1);
			}
			else
			{
				CreatedPoint(index-1);
			}
		}
	}

	// 포인트 생성.
	public void CreatedPoint(int indexPoint)
	{
		GameObject monob = Instantiate (obj_point) as GameObject;
		monob.transform.parent = transform;
		monob.transform.localScale=Vector3.one;
		monob.layer=gameObject.layer;

		Vector2 pos = linePoints[indexPoint];
		// Maps local to screen, then to world through the puzzle UI camera; storing in a Vector2
		// drops z.
		pos = transform.TransformPoint(pos);
		pos = myPuzzleUICam.ScreenToWorldPoint(pos);
		
		monob.transform.position = pos;
		pointList.Add(monob);
	}

	// 포인트 이동.
	public void ChangedPos(int indexPoint, int toIndex)
	{
		Vector2 pos = linePoints[toIndex];
		pos = transform.TransformPoint(pos);
		pos = myPuzzleUICam.ScreenToWorldPoint(pos);
		
		pointList[indexPoint].transform.position = pos;
	}

	// 포인트 크기 변경.
	public void ChangedPointSize(float sizeTimes)
	{
		for (int index = pointList.Count-1; index >=0 ; index--) 
		{
			pointList[index].transform.localScale = Vector3.one * sizeTimes;
		}
	}

	// 포인트 삭제.
	public void DeletePoints(int indexPoint)
	{
		Destroy(pointList[indexPoint]);
		pointList.RemoveAt(indexPoint);
	}

	// 포인트 전체 삭제.
	public void DeletePoints()
	{
		for (int index = pointList.Count-1; index >=0 ; index--) 
		{
			Destroy(pointList[index]);
		}
		pointList = new List<GameObject>();
	}

	// 포인트 제거.
	public void BackPoint()
	{
		// Mirrors AddPoint before the last point is removed: under three points the last marker
		// goes; on a straight run it slides back to index-2; otherwise it sat on a new bend and is
		// deleted.
		if (index < 3) 
		{
			DeletePoints(pointList.Count-1);
		}
		else 
		{
			//(after,curr,next)
			Vector2 after=linePoints[index-3];
			Vector2 curr=linePoints[index-2];
			Vector2 next=linePoints[index-1];

			Vector2 ac=(curr - after).normalized;
			Vector2 an=(next - curr).normalized;

			if( ac == an )
			{
				ChangedPos( pointList.Count-1, index-2);
			}
			else
			{
				DeletePoints(pointList.Count-1);
			}
		}
	}

	//--------------------------------------------------------------------------//
	// BomB.
	//--------------------------------------------------------------------------//
	// 레이저 라인 생성.
	public void AddLaser(string _name, Vector3 _startPos, Vector3 _endPos)
	{
		// lasterLine 생성
		_startPos = Camera.main.WorldToScreenPoint(_startPos);
		_startPos = transform.InverseTransformPoint(_startPos);

		_endPos = Camera.main.WorldToScreenPoint(_endPos);
		_endPos = transform.InverseTransformPoint(_endPos);
		
		// Lasers are 20 times the already scaled line width.
		laserLineList.Add( new BombLaserLine(_name, _startPos, _endPos, laserMaterial, lineWidth*20f) );
	}

	// Laser Line 그리기.
	public void DrawLasers()
	{
		for (int index = 0; index < laserLineList.Count; index ++)
		{
			Vector.DrawLine(laserLineList[index].laserLine, transform);
		}
	}

	// Laser Line 삭제.
	public void DestroyLasers(float _time = 0.2f)
	{
		for(int index = 0; index < laserLineList.Count; index ++)
		{
			if (laserLineList[index].laserLine != null)
			{
				// Destruction waits _time seconds (0.2 by default), while the references and the
				// list clear at once.
				Destroy(laserLineList[index].laserLine.vectorObject, _time);
				Destroy(laserLineList[index].laserLine.mesh, _time);
				Destroy(laserLineList[index].laserLine.meshFilter, _time);
				laserLineList[index].laserLine = null;
			}
		}

		laserLineList.Clear();
	}
}
