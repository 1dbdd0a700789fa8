/*
 * Shows one dungeon's list of subzone buttons and moves the player to the subzone screen picked.
 * UpdateSubzones builds SubzonesCanGo so each index matches SubzoneButtons, holding the subzone
 * window found by the name "{Dungeon}_{NN}" or null. For SPECIAL dungeons it shows only the
 * buttons of opened special encounters, fills in their labels and then repositions their grid in a
 * coroutine. OnButtonClick switches to a known subzone, or spawns it from an asset bundle. During
 * that spawn, mySpawnedSubzoneIndex and myScreenToDeactivate carry state from
 * SpawnSubzoneAndChangeToIt to the SpawnedAndChangingSubzone coroutine. Clicks are ignored until
 * the window is open and the fade-in has ended.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static EncounterData;

public class Zone : UIWindow
{
	// 장소의 종류
	public DungeonKind Dungeon;

	// 씬의 색
	public Color SceneColor;

	// 서브존 버튼
	public List<UIButton> SubzoneButtons = new List<UIButton>();

	// Resources.Load로 구할 수 있는 Subzone의 GameObject들
	public List<GameObject> SubzonesCanGo = new List<GameObject>();

	// Window
	private UIWindow myWindow;
	// Register
	private UICompRegister myUIRegiter;
	// Fader
	private UIPanelFader myPanelFader;
	// Fading 했는지 체크
	private bool myIsFinishedFading = false;

	/// <summary>
	/// Parent recorded by OnSpawned. While it is non-null the zone counts as spawned, and
	/// OnDespawned uses it as a guard so a second call does nothing.
	/// </summary>
	private Transform myParentAtSpawned;
	private bool myIsDespawned;
	private string mySpawnName = string.Empty;

	/// <summary>
	/// Zero-based index of the subzone whose spawn is pending, or -1. It is set before the
	/// asynchronous load and read by the coroutine afterwards, so a second spawn started before the
	/// callback overwrites it.
	/// </summary>
	private int mySpawnedSubzoneIndex = -1;
	private GameObject myScreenToDeactivate;


    #region PUBLIC
	/// <summary>
	/// Init must run first so the window delegate, the button register and the fader exist before
	/// the subzone list is built.
	/// </summary>
	public override void Start()
    {
        base.Start();

		this.Init();
		this.UpdateSubzones();
	}

    /// <summary>
    /// The SPECIAL set depends on each encounter's IsOpened flag, so it is rebuilt on every enable.
    /// Other dungeons are built only at Start. Init is repeated because OnEnable can run before
    /// Start.
    /// </summary>
    void OnEnable()
    {
		if (this.Dungeon == DungeonKind.SPECIAL)
        {
			this.Init();
			this.UpdateSubzones();
        }
    }

	/// <summary>
	/// Spawn 되었을 때
	/// </summary>
	public void OnSpawned()
    {
		this.Init();

		this.mySpawnName = this.name;
		this.myParentAtSpawned = this.transform.parent;
    }

	/// <summary>
	/// Despawn 되었을 때
	/// </summary>
	public void OnDespawned()
    {
		// With no recorded parent there is nothing to restore, so calling this twice or before
		// OnSpawned has no effect.
		if (this.myParentAtSpawned == null)
        {
			return;
        }

		this.name = this.mySpawnName;
        this.transform.parent = this.myParentAtSpawned;
		this.myParentAtSpawned = null;
		this.myIsDespawned = true;
	}

	/// <summary>
	/// Open can be reached before Start, hence Init. Alpha is set to 0 so the fade-in starts from
	/// invisible, and clearing the flag blocks clicks until OnEndOfFade runs.
	/// </summary>
	public override void Open(bool waitForSetting = false)
	{
		this.Init();
		base.Open(waitForSetting);
		this.SetSceneColor();

		this.myIsFinishedFading = false;
		this.myPanelFader.TargetUIPanel.alpha = 0;
		this.myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn, this.OnEndOfFade);
	}

	/// <summary>
	/// With a fader, the actual base.Close happens in OnEndOfFade once the fade-out ends. Without
	/// one, the window closes at once.
	/// </summary>
	public override void Close()
	{
		this.myIsFinishedFading = false;
		if (this.myPanelFader == null)
		{
			base.Close();
			return;
		}
		this.myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut, this.OnEndOfFade);
	}
    #endregion


    #region PRIVATE
    /// <summary>
    /// 준비
    /// </summary>
    void Init()
    {
		// Each part is guarded by a null check, so the many callers (Start, OnEnable, Open,
		// UpdateValues, SetSceneColor) wire the delegates only once.
		if (this.myWindow == null)
		{
			this.myWindow = this;
			this.myWindow.OnWindowChange = this.UpdateValues;
		}

		if (this.myUIRegiter == null)
		{
			this.myUIRegiter = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			this.myUIRegiter.SetOnButtonClickDelegate(this.OnButtonClick);
		}

		if (this.myPanelFader == null)
		{
			this.myPanelFader = this.GetComponent<UIPanelFader>();
		}
	}
	#endregion
	
	/// <summary>
	/// 창을 열고 닫을 때 처리
	/// </summary>
	/// <param name="isOpening">창을 열 경우 True, 닫을 경우 False임.</param>
	private void UpdateValues(bool isOpening)
    {
		if (isOpening)
		{
			if (this.Dungeon == DungeonKind.SPECIAL)
            {
				this.Init();
				this.UpdateSubzones();
            }
		}
	}
	
	/// <summary>
	/// Zone 가져오기
	/// </summary>
	/// <returns>The zone.</returns>
	/// <param name="zoneKind">Zone kind.</param>
	public static Zone GetZone(DungeonKind zoneKind)
	{
        // The window is found by the enum's name. If it is missing, this logs and returns null,
        // and it also returns null when that window is not a Zone.
        if (UIWindow.GetUIWindowWithName (zoneKind.ToString ()) == null)
            Debug.Log("Can't find UIWindow named " + zoneKind.ToString());
		return UIWindow.GetUIWindowWithName (zoneKind.ToString ()) as Zone;
	}
	
	public UIWindow GetUIWindow()
    {
		return this.myWindow;
	}

	/// <summary>
	/// 배경 색 지정
	/// </summary>
	public void SetSceneColor()
	{
		if (this.myPanelFader == null)
        {
			this.Init();
        }
		// The background changes color over the same duration as the panel fade, so both
		// transitions finish together.
		MainBackground.ChangeSceneColor(this.SceneColor, true, this.myPanelFader.FadeTime);
	}

	/// <summary>
	/// 테마와 일치하는 Subzone의 리스트 업데이트
	/// </summary>
	public void UpdateSubzones()
	{
		// Returns before Clear, so SubzonesCanGo keeps its previous contents for an INVALID
		// dungeon.
		if (Dungeon == DungeonKind.INVALID)
        {
			ZENTATROLogger.Log("Dungeon kind has not been set", ZENTATROLogger.LEVEL.CRITICAL);
			return;
        }

		UIWindow subzone = null;
		this.SubzonesCanGo.Clear();

		if (this.Dungeon == DungeonKind.SPECIAL)
        {
			// ZoneID is one-based, so ZoneID 3 becomes index 2. Duplicates are skipped, and the
			// list is sorted so that WaitForReposition's first entry is the lowest button.
			List<int> specialSubzoneIndex = new List<int>();
			// 현재 Open 였던 서브존 ID를 구성
			SpecialEncounterData[] specialData = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData();
			for (int i = 0; i < specialData.Length; i++)
            {
				if (!specialData[i].IsOpened)
                {
					continue;
                }

				// 숫자가 지정되어 있으면, 서브존은 1부터 시작함
				if (specialSubzoneIndex.Contains(specialData[i].ZoneID - 1))
                {
					continue;
                }

				specialSubzoneIndex.Add(specialData[i].ZoneID - 1);
            }
			specialSubzoneIndex.Sort();

			// SubzoneButtons 길이의 배열을 생성
			bool[] subzoneActivate = new bool[this.SubzoneButtons.Count];
			// Indexes outside the button range are never matched; for example ZoneID 0 gives -1
			// and activates nothing.
			for (int i = 0; i < subzoneActivate.Length; i++)
            {
				// 현재 지정한 ID 외에는 비활성
				subzoneActivate[i] = specialSubzoneIndex.Contains(i);
            }

			SpecialEncounterData specialSubzoneData = null;
			Transform label = null;
			// i runs from 1 so it can build the one-based "{Dungeon}_{i:D2}" name, e.g. i = 3
			// gives "SPECIAL_03"; buttons are read at i - 1. SubzonesCanGo gets exactly one entry
			// per button, null included, so its indexes match SubzoneButtons.
			for (int i = 1; i <= this.SubzoneButtons.Count; i++)
            {
				if (this.SubzoneButtons[i - 1] == null)
                {
					this.SubzonesCanGo.Add(null);
					continue;
				}

				this.SubzoneButtons[i - 1].gameObject.SetActive(subzoneActivate[i - 1]);
				UIWindow.ShowParentObject(this.SubzoneButtons[i - 1].gameObject, subzoneActivate[i - 1]);
				if (subzoneActivate[i - 1])
                {
					subzone = UIWindow.GetUIWindowWithName(string.Format("{0}_{1:D2}", this.Dungeon.ToString(), i));
					if (subzone == null)
                    {
						this.SubzonesCanGo.Add(null);
                    }
					else
					{
						this.SubzonesCanGo.Add(subzone.gameObject);
					}

					label = null;
					label = this.SubzoneButtons[i - 1].transform.GetChild(0);

					// The number after the first underscore in the button's name is parsed to look
					// up its special data, and the first entry returned is used. For example, a
					// name ending "_3" looks up 3.
					specialSubzoneData = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(
						int.Parse(this.SubzoneButtons[i - 1].name.Split('_')[1])
						)[0];

					// TimeLimit is in seconds and the leftover seconds are dropped. For example,
					// 90061 seconds shows "1 Days : 01 Hours : 01 Mins LEFT".
					TimeSpan ts = TimeSpan.FromSeconds(specialSubzoneData.TimeLimit);
					this.GetUILabel("label_leftTime", label).text = string.Format("{0} Days : {1:D2} Hours : {2:D2} Mins LEFT", ts.Days, ts.Hours, ts.Minutes);

					// The key is the dungeon number followed by the two-digit ZoneID; dungeon 4
					// with zone 3 gives "SPECIALZONE_403".
					this.GetUILabel("label_name", label).text = LocalizeUILabel.Get(string.Format("SPECIALZONE_{0:D1}{1:D2}", (int)specialSubzoneData.Dungeon, specialSubzoneData.ZoneID), "SPECIALZONE");
                }
				else
                {
					this.SubzonesCanGo.Add(null);
				}
            }

			// UIGrid_textbox 컴포넌트를 적용하기 위해 Grid Reposition을 코루틴으로 수행
			ScreenManager.Singleton.StartCoroutine(WaitForReposition(specialSubzoneIndex.ToArray()));
		}
		else
		{
			// DungeonKind.SPECIAL이 아닌 경우, 일정 개수를 고려하고 시작
			int subzoneNumber = EncounterDataTable.Singleton.GetSubZoneNumber(this.Dungeon);

			// 0 Return 이면 로그 표시
			if (subzoneNumber == 0)
			{
				ZENTATROLogger.Log("SubzoneData for Dungeon Kind : " + Dungeon.ToString() + " doesn't exit", null, ZENTATROLogger.LEVEL.INFO, 1);
				return;
			}

			// The buttons are rebuilt from "button_1" to "button_N". For N = 3 they pair with the
			// windows "{Dungeon}_01" to "{Dungeon}_03", so index i - 1 matches in both lists.
			this.SubzoneButtons.Clear();
			for (int i = 1; i <= subzoneNumber; i++)
			{
				this.SubzoneButtons.Add(GetUIButton(string.Format("button_{0}", i)));
				subzone = UIWindow.GetUIWindowWithName(string.Format("{0}_{1:D2}", this.Dungeon.ToString(), i));
				if (subzone == null)
				{
					this.SubzonesCanGo.Add(null);
				}
				else
				{
					this.SubzonesCanGo.Add(subzone.gameObject);
				}
			}

		}

		
	}

	/// <summary>
	/// UIGrid_textbox 컴포넌트를 동작할 수 있도록 Grid Reposition을 딜레이 시킴
	/// </summary>
	/// <param name="subzoneButtonIndexes">subzoneButtonIndexes.</param>
	IEnumerator WaitForReposition(int[] subzoneButtonIndexes)
    {
		// Polls every 0.01 seconds until every listed button is active. It then sets repositionNow
		// on the UIGrid that is the parent of the lowest-index button.
		if (this.Dungeon != DungeonKind.SPECIAL || subzoneButtonIndexes == null || subzoneButtonIndexes.Length == 0)
        {
			yield break;
        }
		else
        {
			bool allEnabled = false;
			while (!allEnabled)
            {
				yield return new WaitForSeconds(0.01f);

				allEnabled = true;
				for (int i = 0; i < subzoneButtonIndexes.Length; i++)
                {
					if (!this.SubzoneButtons[subzoneButtonIndexes[i]].gameObject.activeSelf)
                    {
						allEnabled = false;
						break;
                    }
                }
			}

			if (this.SubzoneButtons[subzoneButtonIndexes[0]] != null)
            {
				this.SubzoneButtons[subzoneButtonIndexes[0]].transform.parent.GetComponent<UIGrid>().repositionNow = true;
			}
        }
    }

	#region BUTTON ACTION

	/// <summary>
	/// 버튼 클릭
	/// </summary>
	/// <param name="button">Button.</param>
	void OnButtonClick(UIButton button)
	{
		// Clicks during a fade or while closed are dropped, and the tutorial manager can also veto
		// a click.
		if (!this.myWindow.IsOpened || !this.myIsFinishedFading)
        {
			return;
        }

		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
        {
			return;
        }

		// The button is matched by reference. If it is not found, or has no slot in SubzonesCanGo,
		// a notice box is shown instead.
		int buttonIndex = -1;
		for (int i = 0; i < this.SubzoneButtons.Count; i++)
        {
			if (this.SubzoneButtons[i] != button)
            {
				continue;
            }
			buttonIndex = i;
			break;
        }

		if (buttonIndex < 0 || buttonIndex >= this.SubzonesCanGo.Count)
        {
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("6_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			return;
        }

		// Analytics 기록
		Grid2D gridComp = this.SubzoneButtons[buttonIndex].GetComponent<Grid2D>();
		int dungeon = (int)gridComp.Dungeon;
		int zone = gridComp.Zone;
		// The event value is the dungeon number followed by the two-digit zone; dungeon 2 with
		// zone 5 gives "205".
		AnalyticsManager.Singleton.TrackEventForReliance(
			"Special",
			new string[]{ string.Format("{0}{1:D2}", dungeon, zone) },
			AnalyticsManager.RGACURRENCY.NONE,
			null, null);

		// A null slot means the subzone is not loaded, so it is spawned from its asset bundle
		// instead.
		GameObject subzoneGameObject = this.SubzonesCanGo[buttonIndex];
		if (subzoneGameObject != null)
        {
			ScreenManager.Singleton.changeToSubzoneScreen(subzoneGameObject, this.gameObject);
		}
		else
        {
			this.SpawnSubzoneAndChangeToIt(buttonIndex, this.gameObject);
		}
	}
    #endregion

    #region ASSET
    /// <summary>
    /// Subzone을 Spawn하고 해당 화면으로 이동
    /// </summary>
    /// <param name="index">indexes.</param>
    public void SpawnSubzoneAndChangeToIt(int index, GameObject screenToDeactivate = null)
	{
		// Stored for the asynchronous callback. The network block is opened only when
		// StartSpawning reports that it started.
		this.mySpawnedSubzoneIndex = index;
		this.myScreenToDeactivate = screenToDeactivate;
		// The asset name is one-based: index 0 loads "{Dungeon}_01".
		if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_ZONE, string.Format("{0}_{1:D2}", this.Dungeon.ToString(), index + 1), this.OnReadyToSpawnForChangeSubzone))
		{
			UIWindow.OpenNetworkBlock();
		}
	}

	/// <summary>
	/// (delegate)Spawn이 가능할 때
	/// </summary>
	/// <returns>The ready to spawn for change subzone.</returns>
	/// <param name="spawnedSubzone">Spawned subzone.</param>
	public void OnReadyToSpawnForChangeSubzone(GameObject spawnedSubzone)
	{
		ScreenManager.Singleton.StartCoroutine(this.SpawnedAndChangingSubzone(spawnedSubzone));
	}

	/// <summary>
	/// Subzone을 Spawn하고 그곳으로 화면 전환
	/// </summary>
	/// <param name="spawnedSubzone">Spawned subzone.</param>
	IEnumerator SpawnedAndChangingSubzone(GameObject spawnedSubzone)
	{
		// 장소 찾아 훑어보기
		Subzone subzone = spawnedSubzone.GetComponent<Subzone>();
		// OnSpawned runs before the re-parenting and renaming below, so the subzone's OnDespawned
		// can later restore its prefab name and parent.
		subzone.OnSpawned();

        // Prefab에 해당 객체를 다음 GameObject(screen) 안의 자식으로 지정
        subzone.transform.parent = ScreenManager.Singleton.transform;

		// Position 초기화
		subzone.transform.localPosition = Vector3.zero;
		subzone.transform.localScale = Vector3.one;

		// 이름 설정
		spawnedSubzone.name = string.Format("{0}_{1:D2}", this.Dungeon.ToString(), this.mySpawnedSubzoneIndex + 1);

		// Register UIComponents
		UICompRegister.GetUICompRegisterForLayer(this.gameObject.layer).SearchAndRegisterUIComponents(subzone, subzone.HasBeenDespawned);

		// UpdateValue를 호출해 Open 되었을 경우에 대한 부분 처리하기(이후 UISpawner와 호환성 문제)
		subzone.UpdateValues(true);

		// List 업데이트
		if (this.SubzonesCanGo.Count == 0)
        {
			this.UpdateSubzones();
        }
		this.SubzonesCanGo[this.mySpawnedSubzoneIndex] = subzone.gameObject;


		// 장소 이동
		ScreenManager.Singleton.changeToSubzoneScreen(subzone.gameObject, this.myScreenToDeactivate, ScreenManager.Singleton.NeedToPlayUnlockAfterSpawnZone);
		// The subzone change above consumed the unlock flag, so it is set back to true here.
		ScreenManager.Singleton.NeedToPlayUnlockAfterSpawnZone = true;

		// Flag 초기화
		this.mySpawnedSubzoneIndex = -1;
		this.myScreenToDeactivate = null;

		// 이동에 맞춰 다른 창들을 닫아주기
		UIWindow henchView = UIWindow.GetUIWindowWithName("UIHenchView");
		UIWindow navigation = UIWindow.GetUIWindowWithName("UINavigation");
		UIHUD hud = UIHUD.GetUI_HUDMain();
		if (henchView != null)
		{
			henchView.Close();
		}

		if (navigation != null)
		{
			navigation.Close();
		}

		if (hud != null)
        {
			hud.ShowButtons(true, true, false);
        }

		// The network block is held for a further 0.3 seconds after the switch before it is
		// closed.
		yield return new WaitForSeconds(0.3f);
		UIWindow.CloseNetworkBlock();
	}

	/// <summary>
	/// 모든 Subzone을 Despawn
	/// </summary>
	public void Despawn()
    {
		// Each slot is set to null but the list keeps its length, so indexes still line up with
		// SubzoneButtons. Every loaded subzone restores its name and parent before its bundle
		// despawns it.
		GameObject subzone = null;
		for (int i = 0; i < this.SubzonesCanGo.Count; i++)
        {
			subzone = this.SubzonesCanGo[i];
			this.SubzonesCanGo[i] = null;
			
			if (subzone == null)
            {
				continue;
            }

			subzone.GetComponent<Subzone>().OnDespawned();
			AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_ZONE, subzone);
		}
		subzone = null;
    }
    #endregion

    /// <summary>
    /// Ending any fade re-enables clicks. Only the end of a fade-out performs the real base.Close.
    /// </summary>
    public void OnEndOfFade(UIPanelFader.FadeKind finishedFade)
	{
		this.myIsFinishedFading = true;

		if (finishedFade == UIPanelFader.FadeKind.FadeOut)
		{
			base.Close();
		}
	}
	/// <summary>
	/// Becomes true the first time OnDespawned runs with a recorded parent, and nothing here sets
	/// it back to false.
	/// </summary>
	public bool HasBeenDespawned { get { return this.myIsDespawned; } }
}
