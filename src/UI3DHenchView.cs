/*
 * Shows one hench model in a 3D UI view. It spawns the model from the asset bundle manager,
 * parents it, places it at SpawnPos and grows it in with a half-second tween; drags rotate it, and
 * a reset despawns it. Spawning is either immediate or asynchronous through OnReadyToSpawnHench,
 * and the myIsReset flag lets a reset that arrives before that callback despawn the late object
 * instead of showing it. ChangeHenchInfo resets first and waits a frame before setting the new
 * hench.
 */
using UnityEngine;
using System.Collections;

public class UI3DHenchView : MonoBehaviour
{
	public Camera CameraForUI3DHench = null;
	public Transform ParentLoadedHench = null;

	public Vector3 SpawnPos = new Vector3(0, 0, 0);
	
	private GameObject myLoadedHench = null;
	private bool myIsReset = false;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{

	}
	
	public void SetInfo(HenchUserData henchData)
	{
		Spin rotate = GetComponentInChildren<Spin>();
		if(rotate != null)
		{
			rotate.gameObject.transform.localEulerAngles = new Vector3(0, -45, 0);
		}

		// Cleared so that a pending async spawn is shown when it arrives; ResetInfo sets it so
		// that a late spawn is discarded instead.
		myIsReset = false;
		
		if (AssetBundleManager.Singleton.MustUseStartSpawning)
		{
			if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH
															, henchData.HenchID
															, OnReadyToSpawnHench
															, false))
			{
				// The block is raised only when StartSpawning returns true, and
				// OnReadyToSpawnHench closes it.
				UIWindow.OpenNetworkBlock();
			}
		}
		else
		{
			GameObject loadObject = AssetBundleManager.Singleton.Spawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchData.HenchID);
			NGUITools.SetLayer(loadObject.gameObject, CameraForUI3DHench.gameObject.layer);
			loadObject.transform.parent = ParentLoadedHench == null ? this.transform : ParentLoadedHench;
			loadObject.transform.localPosition = SpawnPos;
		
			// Starts at zero scale so the 0.5 second tween grows it to full size.
			loadObject.transform.localScale = Vector3.zero;
			TweenScale.Begin(loadObject, 0.5f, Vector3.one);
		
			myLoadedHench = loadObject;
		}
	}
	
	void OnReadyToSpawnHench(GameObject loadedHench)
	{
		UIWindow.CloseNetworkBlock();
		myLoadedHench = loadedHench;
		
		// A reset came in while loading, so the arriving object is despawned at once instead of
		// placed.
		if (myIsReset)
		{
			ResetInfo();
			return;
		}
		
		NGUITools.SetLayer(myLoadedHench.gameObject, CameraForUI3DHench.gameObject.layer);
		
		myLoadedHench.transform.parent = ParentLoadedHench == null ? this.transform : ParentLoadedHench;
		myLoadedHench.transform.localPosition = SpawnPos;

		myLoadedHench.transform.localScale = Vector3.zero;
		TweenScale.Begin(myLoadedHench, 0.5f, Vector3.one);
	}
	
	public void ResetInfo()
	{
		// Set even when nothing is loaded yet, so an async spawn still in flight is discarded on
		// arrival.
		myIsReset = true;
		if (myLoadedHench == null)
			return;
		
		AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myLoadedHench);
		myLoadedHench = null;
	}

	public void Rotate(Vector2 dragDelta)
	{
		if (myLoadedHench == null)
		{
			return;
		}
		
		// Horizontal drag turns the model about the up axis, inverted: a drag of +10 turns it by
		// -10 degrees.
		myLoadedHench.transform.Rotate(Vector3.up, dragDelta.x * -1);
	}
	
	public void ChangeHenchInfo(HenchUserData henchData)
	{
		StartCoroutine(ChangingHenchInfo(henchData));
	}
	
	IEnumerator ChangingHenchInfo(HenchUserData henchData)
	{
		ResetInfo();
		yield return new WaitForEndOfFrame();
		
		SetInfo(henchData);
	}
}
