/*
 * Shows the mixing formulas as a grid of buttons and routes clicks either back out or into the
 * formula mixing window. Start runs Init, which hooks UpdateValues to window open and close, hooks
 * OnButtonClick to the layer's button register, and records the grid's starting position. On open,
 * the recipes are loaded with opened ones first and a coroutine rebuilds the grid; on close, that
 * coroutine is stopped and the grid is cleared. Together, myIsTemporaryClosed and
 * BackToFormulaMain decide whether back returns to the formula window or to the campus screen.
 */
using UnityEngine;
using System.Collections;

public class UIMixRecipe : UIWindow
{
	public UIGrid GridMixRecipeList;	
	public GameObject PrefabMixRecipe;

    private UIWindow	myWindow;	
    private UICompRegister myUIRegiter;

	public bool ToReInit;
	public bool BackToFormulaMain;
	bool myIsTemporaryClosed = false;

	private HenchMixingData[] mixRecipeList;
	
	private Vector3 originalGridPosition;	
	
	public override void Start ()
	{
		Init();
	}

	void OnDestroy()
	{
		
	}
	
	public static UIMixRecipe GetUI_MixRecipe()
	{	    
	    GameObject window = UIWindow.GetWindowGameObjectWithName("UIMixRecipe");
	    
	    if (window != null)
	    {
	        return window.GetComponent<UIMixRecipe>();
	    }
	    return null;
	}

    public UIWindow GetUIWindow()
    {
        return myWindow;
    }


	private void Init()
	{
        //Find the Window and register callback function
	    if (myWindow == null)
	    {
	        myWindow  = this.GetComponent<UIWindow>();
	        myWindow.OnWindowChange = UpdateValues;
	    }	
	    
        //Register UI Components + Callbacks
	    if (myUIRegiter == null)
	    {
	        myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
	        myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
	    }	    
		// The position is saved once so that each rebuild can put the grid back where it began
		// before adding rows.
		originalGridPosition = GridMixRecipeList.transform.position;
	}	

	public override void Update ()
	{
		base.Update();

		// Escape, which is the Android back key, goes through the same handler as the HUD back
		// button.
		if(Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			// 튜토리얼 진행 중엔 예외처리.
			if(MainTutorialManager.IsOkToUseAndroidBackButton)
			{
				this.OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));	
			}
			else
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK","MESSAGEBOX"));
			}
		}
	}

	IEnumerator UpdateListeachGrid()
	{
		// Old rows are removed and the grid is repositioned, with a frame wait between steps, so
		// generation starts on an empty, settled grid.
		RemoveAndCleanupUIComp(GridMixRecipeList.transform);
		yield return new WaitForEndOfFrame();
		GridMixRecipeList.Reposition();
		yield return new WaitForEndOfFrame();
		StartCoroutine(IEnumGenerateList());
		yield break;
	}

	IEnumerator IEnumGenerateList()
	{
		GridMixRecipeList.transform.position = originalGridPosition;
		GameObject button = null;
		UIMixRecipeData mixRecipeData = null;
		for (int i =0; i<mixRecipeList.Length;i++)
		{
			//Instantiate UIMixRecipe Prefab
			button = (GameObject)MonoBehaviour.Instantiate(PrefabMixRecipe);			
			button.name = "button_" + mixRecipeList[i].ID;			
			button.transform.parent = GridMixRecipeList.transform;			
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			mixRecipeData = button.GetComponent<UIMixRecipeData>();
			mixRecipeData.ID = mixRecipeList[i].ID;
			mixRecipeData.SetMixData(mixRecipeList[i]);
			
			myUIRegiter.RegisterUIButton(button.GetComponent<UIButton>());
			// One row is added per frame and the grid repositions after each, so a long list fills
			// in gradually.
			GridMixRecipeList.Reposition();
			yield return new WaitForEndOfFrame();
		}
	}

	private void UpdateValues(bool isOpening)
	{
		if (isOpening)
	    {
			mixRecipeList = HenchMixingDataTable.Singleton.GetAllWithOpenedFirst();
			StartCoroutine(UpdateListeachGrid());
	    }
	    else
	    {
			// Coroutines are stopped first so that a half-finished generation cannot add rows
			// after the clear.
			StopAllCoroutines();
			RemoveAndCleanupUIComp(GridMixRecipeList.transform);		
			// BackToFormulaMain survives only a temporary close, such as a switch to the formula
			// window, so the back route still holds when the list reopens.
			if(!myIsTemporaryClosed)	BackToFormulaMain = false;
        }
    }

	private void OnButtonClick(UIButton button)
	{
		// Clicks are ignored while the window is closed, while the store is open, when the
		// tutorial vetoes them, or when the button is disabled.
		if (!myWindow.IsOpened || UIStore.GetUIStore().IsOpened)
		{
			return;
		}

		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
		{
			return ;
		}
		
		if (!button.enabled)
		{
			return;
		}
		UIWindow ui_MainHUD = UIHUD.GetUI_HUDMain().GetUIWindow();		
		UIWindow window = null;
		if (ui_MainHUD.GetUIButton("button_back") == button )
		{
			if(BackToFormulaMain)
			{
				//넘어 갔다가 다시 돌아올 때 지워지는 것이 싫어서 closed 로 두지 않고 윈도우끼리 바꿔 값만 전달해준다.
				myIsTemporaryClosed = true;
				// The flag is set before the switch so that the close handling keeps
				// BackToFormulaMain.
				window = UIWindow.GetUIWindowWithName("UIFormulaMix");
				UIWindow.SwitchWindows(myWindow, window);
			}
			else
			{
				//main Screen
				ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
				UIHUD.Singleton.ShowButtons(true, false, true);
				UIHUD.OpenUIsForCampus();
			
				myIsTemporaryClosed = false;
				myWindow.Close();
			}
			return;
		}
		else if( ui_MainHUD.GetUIButton("button_townMap") == button )
		{
			myIsTemporaryClosed = false;
			myWindow.Close();
		}
        else if (base.GetUIButton(button.name) != null)
        {
			// Any other button this window knows by name is a recipe row. It opens the formula
			// window only when the ingredients are owned and free; otherwise a notice explains
			// why, and the in-use notice names the teams involved.
			myIsTemporaryClosed = true;
			window = UIWindow.GetUIWindowWithName("UIFormulaMix");
			UIMixRecipeData mixRecipe = null;
			mixRecipe = button.GetComponent<UIMixRecipeData>();
			if(!mixRecipe.isEnoughMeterial)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("51_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK","MESSAGEBOX"));
			}
			else if(mixRecipe.isAlreadyHenchUse)
			{
				string secondMessage = string.Format(LocalizeUILabel.Get("45_DESCRIPTION", "MESSAGEBOX"), mixRecipe.TeamName);
				UIWindow.ShowConfirmMessagebox(secondMessage, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{		
				// The formula is selected before the switch so that the formula window opens on
				// it.
				UIFormulaMix.GetUI_FormulaMix().SelectFormula(mixRecipe.ID);
				UIWindow.SwitchWindows(myWindow, window);
			}
        }
	}
}
