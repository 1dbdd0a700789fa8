/*
 * Shows a scrollable grid of evolution recipes and sends taps on them to the UIEvolve window. Init
 * runs from the Singleton getter or from Start. It hooks UpdateValues to the window opening and
 * closing, hooks OnButtonClick to the layer's buttons, and records the grid position. Opening
 * loads the recipe list with opened entries first and starts UpdateListeachGrid, which clears the
 * grid and then hands off to IEnumGenerateList to spawn one button per recipe, one per frame.
 * Closing stops these coroutines and empties the grid. myIsTemporaryClosed and BackToEvolveMain
 * decide where the back button leads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEvolveRecipe : UIWindow
{
	/// <summary>
	/// Cached by the Singleton getter. Init can also run from Start, and its null checks keep the
	/// window and button delegates from being hooked twice.
	/// </summary>
	private static UIEvolveRecipe mySingleton = null;

	/// <summary>
	/// [유니티 참조 변수] 믹스 레시피 리스트를 출력할 그리드.
	/// </summary>
	public UIGrid GridMixRecipeList = null;

	/// <summary>
	/// Cloned once per recipe. Each clone must carry UIEvolveRecipeData and UIButton components,
	/// because IEnumGenerateList fetches both from it.
	/// </summary>
	public GameObject PrefabEvolveRecipe = null;

	/// <summary>
	/// 현재 윈도우.
	/// </summary>
	private UIWindow myWindow = null;
	/// <summary>
	/// UI 버튼이 속한 레이어 오브젝트.
	/// </summary>
	private UICompRegister myUIRegiter = null;

	public bool	ToReInit = false;
	/// <summary>
	/// When true, back returns to the UIEvolve window instead of the campus screen. Closing this
	/// window clears it unless the close was a temporary switch.
	/// </summary>
	public bool BackToEvolveMain = false;
	/// <summary>
	/// 윈도우가 잠시 이벤트 기능도 포함해서 비활성화 상태인지 확인.
	/// 어베이터 버튼 클릭으로 허츠 이벤트가 출력 됬을 때 true로 바뀌면서 다시 허츠 리스트로 돌아올 수 있음.
	/// </summary>
	private bool	myIsTemporaryClosed = false;

	/// <summary>
	/// 허츠도감 데이터.
	/// </summary>
	private List<HenchEvolutionData> evolveRecipeList = null;

	/// <summary>
	/// Taken in Init and restored before each rebuild and on close, so any movement of the grid
	/// since Init is undone.
	/// </summary>
	private Vector3 originalGridPosition;

	/// <summary>
	/// 허츠 프로젝트 전역에서 일관성 있는 방식으로 접근하기 위한 프로퍼티.
	/// <para>매 번 코드 상에서 FindObject를 할 필요가 없음.</para>
	/// </summary>
	public static UIEvolveRecipe Singleton
	{
		get
		{
			if (mySingleton == null)
			{
				// The cast assumes the window registered under this name is this class; Init is
				// run before caching.
				UIEvolveRecipe script = (UIEvolveRecipe)UIWindow.GetUIWindowWithName("UIEvolveRecipe");

				script.Init();
				mySingleton = script;
			}

			return mySingleton;
		}
	}

	public override void Start()
	{
		Init();
	}

	void OnDestroy() 
	{
	}

	public UIWindow GetUIWindow()
	{
		return myWindow;
	}

	void Init()
	{
		if (myWindow == null)
		{
			myWindow = GetComponent<UIWindow>();
			myWindow.OnWindowChange = UpdateValues;
		}

		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
		}

		// Read again on every Init call, so a second Init records the grid position as it is at
		// that moment.
		originalGridPosition = this.GridMixRecipeList.transform.position;
	}

	public override void Update()
	{
		base.Update();
		// Escape doubles as the Android back key. When the HUD allows it, the key acts like the
		// HUD back button, or shows a localized notice if the tutorial forbids back.
		if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			if (MainTutorialManager.IsOkToUseAndroidBackButton == true)
			{
				this.OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			}
			else
			{
				ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}

	/// <summary>
	/// Clears the old buttons and waits to the end of a frame before repositioning the emptied
	/// grid, and again before starting generation.
	/// </summary>
	private IEnumerator UpdateListeachGrid()
	{
		RemoveAndCleanupUIComp(this.GridMixRecipeList.transform);
		yield return new WaitForEndOfFrame();
		this.GridMixRecipeList.Reposition();
		yield return new WaitForEndOfFrame();
		StartCoroutine(IEnumGenerateList());
		yield break;
	}

	private IEnumerator IEnumGenerateList()
	{
		GridMixRecipeList.transform.position = originalGridPosition;

		GameObject button = null;
		UIEvolveRecipeData recipeData = null;
		for (int i = 0; i < evolveRecipeList.Count; i++)
		{
			button = (GameObject)GameObject.Instantiate(PrefabEvolveRecipe);
			// The name is "button_" plus the recipe ID. UIEvolveRecipeData.SetEvolveData splits it
			// on '_' to build its label, and OnButtonClick finds the entry by this name.
			button.name = "button_" + evolveRecipeList[i].ID;
			button.transform.parent = this.GridMixRecipeList.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;

			recipeData = button.GetComponent<UIEvolveRecipeData>();
			recipeData.ID = evolveRecipeList[i].ID;

			// Registering routes taps on the new entry to OnButtonClick through the layer's
			// delegate.
			myUIRegiter.RegisterUIButton(button.GetComponent<UIButton>());
			recipeData.SetEvolveData(evolveRecipeList[i]);

			GridMixRecipeList.Reposition();

			// Repositions after each add and yields a frame per entry, so a list of 30 recipes
			// takes 30 frames to fill and appears row by row.
			yield return new WaitForEndOfFrame();
		}
	}

	void UpdateValues(bool isOpening)
	{
		if (isOpening == true)
		{
			// 이벤트 허츠 데이터를 갱신해야 함.
			UIEvolve.Singleton.ToReInit = false;

			// If the table singleton is null, the list from the previous open is reused.
			if (HenchEvolutionDataTable.Singleton != null)
			{
				evolveRecipeList = HenchEvolutionDataTable.Singleton.GetAllWithOpenedFirst();
			}

			StartCoroutine(UpdateListeachGrid());
		}
		else
		{
			// Halts a generation still in progress, so no buttons are added after the grid is
			// emptied.
			StopAllCoroutines();
			RemoveAndCleanupUIComp(this.GridMixRecipeList.transform);
			GridMixRecipeList.transform.position = originalGridPosition;

			// A temporary close (switching to UIEvolve) leaves BackToEvolveMain as it was.
			if (myIsTemporaryClosed == false)
			{
				BackToEvolveMain = false;
			}
		}
	}

	private void OnButtonClick(UIButton button)
	{
		// Ignores clicks while this window is closed or the store is open.
		if (!myWindow.IsOpened || UIStore.GetUIStore().IsOpened)
			return;

		if(!button.enabled)
		{
			return;
		}
		UIWindow UIHUD_Main = UIHUD.GetUI_HUDMain().GetUIWindow();

		UIWindow UIHUD_MainEvent = null;
		if(UIHUD_Main.GetUIButton("button_back") == button)
		{
			if(BackToEvolveMain)
			{
				myIsTemporaryClosed = true;
				UIHUD_MainEvent = UIWindow.GetUIWindowWithName("UIEvolve");
				UIWindow.SwitchWindows(myWindow, UIHUD_MainEvent);
			}
			else
			{
				ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);

				UIHUD.Singleton.ShowButtons(true, false, true);
				UIHUD.OpenUIsForCampus();
				myIsTemporaryClosed = false;
				myWindow.Close();
			}
		}
		else if(UIHUD_Main.GetUIButton("button_townMap") == button)
		{
			myIsTemporaryClosed = false;
			myWindow.Close();
		}
		else if(GetUIButton(button.name) != null)
		{
			// Any other button found under this window by name is a recipe entry. Checks run in
			// order, so only the first failing condition is reported: missing material, then a
			// base not at max level, then a creature already in a team.
			myIsTemporaryClosed = true;
			UIHUD_MainEvent = UIWindow.GetUIWindowWithName("UIEvolve");
			UIEvolveRecipeData data = null;
			data = button.GetComponent<UIEvolveRecipeData>();

			//A material이 0일 때 합성은 불가능. 합성식 불량인 경우 
			//유저에게 message를 띄워준다.
			if(data.isEnoughMeterial == false)
			{
				UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get("41_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if(data.isEnoughLevel == false)
			{
				UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get("44_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if(data.isAlreadyHenchUse == true)
			{
				// TeamName is the comma-joined team list built by
				// UIEvolveRecipeData.SetUsedHenchTeamNumber.
				string alreadyUseInfo = string.Format(LocalizeUILabel.Get("45_DESCRIPTION", "MESSAGEBOX"), data.TeamName);
				UIWindow.ShowConfirmMessagebox(alreadyUseInfo, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				// myIsTemporaryClosed was set above, so if the switch closes this window,
				// UpdateValues keeps BackToEvolveMain.
				UIEvolve.Singleton.SetEvolveRecipe(data.evolutionData);
				UIWindow.SwitchWindows(myWindow, UIHUD_MainEvent);
			}
		}
	}
}
