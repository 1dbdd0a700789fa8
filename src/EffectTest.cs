/*
 * After fEffectStartTime counts down, spawns explosion effects under the object named Parent, one
 * step every fDelayFactor seconds for six steps. Each step adds one effect along a row, one down a
 * column and one on the diagonal. Start first moves Parent up and left by half the screen size.
 * Setting Reset in the inspector replays the steps.
 */
using UnityEngine;

public class EffectTest : MonoBehaviour
{
	public UnityEngine.Object ExplosionEffect;
	public bool Reset;
	
	private float fDelay;
	private GameObject RowEffectObj;
	private GameObject ColumnEffectObj;
	private GameObject CrossEffectObj;
	
	private int ScreenHeight;
	private int ScreenWidth;
	
	private int i;
	
	private const int nEffectCount = 6;
	
	public float fDistance = 200.0f;
	public float fScaleFactor = 1.0f;
	public float fDelayFactor = 0.2f;
	public float fEffectStartTime = 5.0f;
	
	// Use this for initialization
	void Start ()
	{
		fDelay = fDelayFactor;

		Debug.Log("Height : " + Camera.main.GetScreenHeight() + "Width : " + Camera.main.GetScreenWidth());
		
		ScreenHeight = (int)(Camera.main.GetScreenHeight() / 2);
		// Width is negated so Parent moves left and up; for example, a 1280x720 screen gives
		// (-640, 360).
		ScreenWidth = -1 * (int)(Camera.main.GetScreenWidth() / 2);

		GameObject.Find("Parent").transform.localPosition = new Vector3(ScreenWidth, ScreenHeight, 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the step count restarts. fEffectStartTime stays at or below zero, so a replay
		// begins without the initial wait.
		if (Reset == true)
		{
			i = 0;
			Reset = false;
		}

		if (fEffectStartTime <= 0)
		{
				if (fDelay <= 0)
				{
					fDelay = fDelayFactor;
						
				if (i < nEffectCount)
				{
					RowEffectObj = Instantiate(ExplosionEffect) as GameObject;
					RowEffectObj.transform.parent = GameObject.Find("Parent").transform;
					// Step i places effects at (i·d, 0), (0, −i·d) and (i·d, −i·d). With d = 200,
					// step 2 gives (400, 0), (0, −400) and (400, −400), and step 0 stacks all
					// three at Parent's origin.
					RowEffectObj.transform.localPosition = new Vector3(i * fDistance, 0, 0);
					RowEffectObj.transform.localScale = new Vector3(fScaleFactor,fScaleFactor,fScaleFactor);
					
					ColumnEffectObj = Instantiate(ExplosionEffect) as GameObject;
					ColumnEffectObj.transform.parent = GameObject.Find("Parent").transform;
					ColumnEffectObj.transform.localPosition = new Vector3(0, -i * fDistance, 0);
					ColumnEffectObj.transform.localScale = new Vector3(fScaleFactor,fScaleFactor,fScaleFactor);

					CrossEffectObj = Instantiate(ExplosionEffect) as GameObject;
					CrossEffectObj.transform.parent = GameObject.Find("Parent").transform;
					CrossEffectObj.transform.localPosition = new Vector3(i * fDistance, -i * fDistance, 0);
					CrossEffectObj.transform.localScale = new Vector3(fScaleFactor,fScaleFactor,fScaleFactor);

					i++;
				}
					
			}
			else
			{
				// Both countdowns subtract Time.fixedDeltaTime once per Update call rather than
				// the frame's own duration.
				fDelay -= Time.fixedDeltaTime;
			}		
		}
		else
		{
				fEffectStartTime -= Time.fixedDeltaTime;	
			
		}

	}
}
