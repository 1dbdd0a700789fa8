using UnityEngine;
using System.Collections;

public class UIArenaHenchView : MonoBehaviour
{
	public Camera	CameraForUI3DHench;
	public GameObject particleObj;

	public GameObject ParentMainHench;
	public GameObject ParentSubHench;
	public GameObject ParentOppMainHench;
	public GameObject ParentOppSubHench;

	GameObject LoadedMainHench;
	GameObject LoadedSubHench;
	GameObject LoadedOppMainHench;
	GameObject LoadedOppSubHench;

	public void setTeam(HenchTeamData _myTeam, HenchTeamData _oppTeam)
	{
		if ((_myTeam.GetMember(0) == null && _myTeam.GetMember(1) == null) || (_oppTeam.GetMember(0) == null && _oppTeam.GetMember(1) == null))
		{
			return;
		}

		if (AssetBundleManager.Singleton.MustUseStartSpawning == true)
		{
			this.LoadedMainHench = this.LoadedSubHench = null;
			if (_myTeam.GetMember(0) != null)
			{
				AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH,
					_myTeam.GetMember(0).HenchID, OnReadyToSpawnMainHench);
			}

			if (_myTeam.GetMember(1) != null)
			{
				AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH,
					_myTeam.GetMember(1).HenchID, OnReadyToSpawnSubHench);
			}

			this.LoadedOppMainHench = this.LoadedOppSubHench = null;
			if (_oppTeam.GetMember(0) != null)
			{
				AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH,
					_oppTeam.GetMember(0).HenchID, OnReadyToSpawnOpponentMainHench);
			}

			if (_oppTeam.GetMember(1) != null)
			{
				AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH,
					_oppTeam.GetMember(1).HenchID, OnReadyToSpawnOpponentSubHench);
			}

			UIWindow.OpenNetworkBlock();

			StartCoroutine(SettingTeam(_myTeam, _oppTeam));
		}
		else
		{
			if (_myTeam.GetMember(0) != null)
			{
				LoadedMainHench = SpawnAndMakeChild(_myTeam.GetMember(0).HenchID, ParentMainHench, Vector3.one);
			}
			else
			{
				LoadedMainHench = null;
			}

			if (_myTeam.GetMember(1) != null)
			{
				LoadedSubHench = SpawnAndMakeChild(_myTeam.GetMember(1).HenchID, ParentSubHench, Vector3.one);
			}
			else
			{
				LoadedSubHench = null;
			}

			if (_oppTeam.GetMember(0) != null)
			{
				LoadedOppMainHench = SpawnAndMakeChild(_oppTeam.GetMember(0).HenchID, ParentOppMainHench, Vector3.one);
			}
			else
			{
				LoadedOppMainHench = null;
			}

			if (_oppTeam.GetMember(1) != null)
			{
				LoadedOppSubHench = SpawnAndMakeChild(_oppTeam.GetMember(1).HenchID, ParentOppSubHench, Vector3.one);
			}
			else
			{
				LoadedOppSubHench = null;
			}

			StartCoroutine(BlockingInput());
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	IEnumerator BlockingInput()
	{
		yield return new WaitForSeconds(0.5f);
		UIWindow.CloseNetworkBlock();
	}


	IEnumerator SettingTeam(HenchTeamData playerTeam, HenchTeamData opponentTeam)
	{
		// Blocking User Input during Loading Hench
		while (playerTeam.GetMember(0) != null && LoadedMainHench == null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (playerTeam.GetMember(1) != null && LoadedSubHench == null)
		{
			yield return new WaitForEndOfFrame();
		}

		while (opponentTeam.GetMember(0) != null && LoadedOppMainHench == null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (opponentTeam.GetMember(1) != null && LoadedOppSubHench == null)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.5f);

		UIWindow.CloseNetworkBlock();
		yield return null;
	}

	public void SwapOppTeam(HenchTeamData _team)
	{
		if (_team.GetMember(0) == null && _team.GetMember(1) == null)
		{
			return;
		}

		if (LoadedOppMainHench != null)
		{
			Despawn(LoadedOppMainHench);
			LoadedOppMainHench = null;
		}
		if (LoadedOppSubHench != null)
		{
			Despawn(LoadedOppSubHench);
			LoadedOppSubHench = null;
		}

		if (AssetBundleManager.Singleton.MustUseStartSpawning == true) 
		{
			LoadedOppMainHench = LoadedOppSubHench = null;
			if (_team.GetMember(0) != null)
			{
				AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH,
					_team.GetMember(0).HenchID, OnReadyToSpawnOpponentMainHench);	
			}
			if (_team.GetMember(1) != null)
			{
				AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH,
					_team.GetMember(1).HenchID, OnReadyToSpawnOpponentSubHench);
			}

			UIWindow.OpenNetworkBlock();

			StartCoroutine(SwappingOppTeam(_team));
		}
		else
		{

			//add swap action
			if (_team.GetMember(0) != null)
			{
				LoadedOppMainHench = SpawnAndMakeChild(_team.GetMember(0).HenchID, ParentOppMainHench, Vector3.one);
			}
			else
			{
				LoadedOppMainHench = null;
			}

			if (_team.GetMember(1) != null)
			{
				LoadedOppSubHench = SpawnAndMakeChild(_team.GetMember(1).HenchID, ParentOppSubHench, Vector3.one);
			}
			else
			{
				LoadedOppSubHench = null;
			}

			GameObject mainHenchParticle = GameObject.Instantiate(particleObj) as GameObject;
			NGUITools.SetLayer(mainHenchParticle.gameObject, CameraForUI3DHench.gameObject.layer);
			mainHenchParticle.transform.parent = ParentOppMainHench.transform;
			mainHenchParticle.transform.localPosition = Vector3.zero;
			mainHenchParticle.transform.localScale = Vector3.one;
			mainHenchParticle.transform.localEulerAngles = Vector3.zero;

			GameObject SubHenchParticle = GameObject.Instantiate(particleObj) as GameObject;
			NGUITools.SetLayer(SubHenchParticle.gameObject, CameraForUI3DHench.gameObject.layer);
			SubHenchParticle.transform.parent = ParentOppSubHench.transform;
			SubHenchParticle.transform.localPosition = Vector3.zero;
			SubHenchParticle.transform.localScale = Vector3.one;
			SubHenchParticle.transform.localEulerAngles = Vector3.zero;

			GameObject.Destroy(mainHenchParticle, 1.0f);
			GameObject.Destroy(SubHenchParticle, 1.0f);

			StartCoroutine(BlockingInput());
		}
	}

	IEnumerator SwappingOppTeam(HenchTeamData opponentTeam)
	{
		// Blocking User Input during Loading Hench
		while (opponentTeam.GetMember(0) != null && LoadedOppMainHench == null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (opponentTeam.GetMember(1) != null && LoadedOppSubHench == null)
		{
			yield return new WaitForEndOfFrame();
		}


		GameObject mainHenchParticle = GameObject.Instantiate(particleObj) as GameObject;
		NGUITools.SetLayer(mainHenchParticle.gameObject, CameraForUI3DHench.gameObject.layer);
		mainHenchParticle.transform.parent = ParentOppMainHench.transform;
		mainHenchParticle.transform.localPosition = Vector3.zero;
		mainHenchParticle.transform.localScale = Vector3.one;
		mainHenchParticle.transform.localEulerAngles = Vector3.zero;

		GameObject SubHenchParticle = GameObject.Instantiate(particleObj) as GameObject;
		NGUITools.SetLayer(SubHenchParticle.gameObject, CameraForUI3DHench.gameObject.layer);
		SubHenchParticle.transform.parent = ParentOppSubHench.transform;
		SubHenchParticle.transform.localPosition = Vector3.zero;
		SubHenchParticle.transform.localScale = Vector3.one;
		SubHenchParticle.transform.localEulerAngles = Vector3.zero;

		GameObject.Destroy(mainHenchParticle, 1.0f);
		GameObject.Destroy(SubHenchParticle, 1.0f);


		yield return new WaitForSeconds(0.5f);

		UIWindow.CloseNetworkBlock();
		yield return null;
	}

	void OnUpdateMoveHenchTeam(Vector3 _value)
	{
		Vector3	__value = _value;
		if (__value.y >= 50.0f)
		{
			__value.y = 100.0f - __value.y;
		}

		if (LoadedOppMainHench != null)
		{
			LoadedOppMainHench.transform.localPosition = __value;
		}
		if (LoadedOppSubHench != null)
		{
			LoadedOppSubHench.transform.localPosition = __value;
		}
	}

	void OnEndMoveHenchTeam(object param)
	{
		ZENTATROLogger.Log(" I Tween complete");
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	GameObject SpawnAndMakeChild(string spawnName, GameObject parent, Vector3 initialScale)
	{
		GameObject spawnGo =
			AssetBundleManager.Singleton.Spawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, spawnName);

		NGUITools.SetLayer(spawnGo.gameObject, CameraForUI3DHench.gameObject.layer);

		spawnGo.transform.parent = parent.transform;
		spawnGo.transform.localPosition = Vector3.zero;
		spawnGo.transform.localScale = initialScale;
		spawnGo.transform.localEulerAngles = Vector3.zero;

		return spawnGo;
	}


	void OnReadyToSpawnMainHench(GameObject loadedHench)
	{
		this.LoadedMainHench = loadedHench;

		NGUITools.SetLayer(LoadedMainHench.gameObject, CameraForUI3DHench.gameObject.layer);

		LoadedMainHench.transform.parent = ParentMainHench.transform;
		LoadedMainHench.transform.localPosition = Vector3.zero;
		LoadedMainHench.transform.localScale = Vector3.one;
		LoadedMainHench.transform.localEulerAngles = Vector3.zero;
	}


	void OnReadyToSpawnSubHench(GameObject loadedHench)
	{
		this.LoadedSubHench = loadedHench;

		NGUITools.SetLayer(LoadedSubHench.gameObject, CameraForUI3DHench.gameObject.layer);

		LoadedSubHench.transform.parent = ParentSubHench.transform;
		LoadedSubHench.transform.localPosition = Vector3.zero;
		LoadedSubHench.transform.localScale = Vector3.one;
		LoadedSubHench.transform.localEulerAngles = Vector3.zero;
	}


	void OnReadyToSpawnOpponentMainHench(GameObject loadedHench)
	{
		this.LoadedOppMainHench = loadedHench;

		NGUITools.SetLayer(LoadedOppMainHench.gameObject, CameraForUI3DHench.gameObject.layer);

		LoadedOppMainHench.transform.parent = ParentOppMainHench.transform;
		LoadedOppMainHench.transform.localPosition = Vector3.zero;
		LoadedOppMainHench.transform.localScale = Vector3.one;
		LoadedOppMainHench.transform.localEulerAngles = Vector3.zero;
	}


	void OnReadyToSpawnOpponentSubHench(GameObject loadedHench)
	{
		this.LoadedOppSubHench = loadedHench;

		NGUITools.SetLayer(LoadedOppSubHench.gameObject, CameraForUI3DHench.gameObject.layer);

		LoadedOppSubHench.transform.parent = ParentOppSubHench.transform;
		LoadedOppSubHench.transform.localPosition = Vector3.zero;
		LoadedOppSubHench.transform.localScale = Vector3.one;
		LoadedOppSubHench.transform.localEulerAngles = Vector3.zero;
	}


	void Despawn(GameObject _target)
	{
		if (_target == null)
		{
			return;
		}

#if true	// to make transform like prefab root (hench mscene)
		// (1) to make default state
		NGUITools.SetLayer(_target, LayerMask.NameToLayer("Default"));
		_target.transform.parent.Rotate(Vector3.zero);
		_target.transform.localScale = Vector3.one;
		_target.transform.position = Vector3.zero;
#endif

		AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, _target);
	}

	public void DespawnAllHench()
	{
		Despawn(LoadedMainHench);
		Despawn(LoadedSubHench);
		Despawn(LoadedOppMainHench);
		Despawn(LoadedOppSubHench);
	}
}
