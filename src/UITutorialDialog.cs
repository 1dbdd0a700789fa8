/*
 * Runs a tutorial dialog window that steps through a list of localized lines, showing the mascot
 * on the right or the player avatar on the left for each line. Open stores the line ids, the side
 * flags, a sheet name taken from the tutorial kind and an end callback, then fades the panel in.
 * Each OK press advances one line. At the end the dialog either fades out and then calls the
 * callback, or, in wait-for-next mode, calls the callback and stays open so that a later Open can
 * feed the next lines after a frame. Clicks are ignored until the fade-in completes and while
 * fading out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITutorialDialog : UIWindow
{
	public enum TutorialKind
	{
		INVALID = 0,

		TUTORIAL_QUEST,
		TUTORIAL_EQUEST,
	}
	public delegate void OnEndOfDialogDelegate();

	public const string UIName = "UITutorialDialog";

	const string TUTORIAL_GUIDE_SPRITE = "npc_Mascot";

	public GameObject ParentEventBlock = null;
	
	/// <summary>
	/// Index of the line being shown; OK increments it.
	/// </summary>
	private int																				myCurDialogIndex = 0;
	private OnEndOfDialogDelegate															onEndOfDialog = null;
	/// <summary>
	/// When true, reaching the last line keeps the window open and hands control to onEndOfDialog
	/// instead of closing.
	/// </summary>
	private bool																			myWaitForNextDialogs = false;
	
	private UIWindow																		myWindow = null;
	private UICompRegister																	myUIRegister = null;

	private UIPanelFader myPanelFader = null;
	/// <summary>
	/// True from Close until the fade-out finishes; button clicks are ignored during that time.
	/// </summary>
	private bool																			myIsFadingOut = false;

	string myDialogSheetName = string.Empty;
	List<string> myDialogList = new List<string>();
	List<bool> myToRightList = new List<bool>();

	public override void Start()
	{
		base.Start();
		
		Init();
	}
	
	public override void Update()
	{
		base.Update();

		//on press Escape button
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			return;
		}
	}


	#region DIALOG OPERATIONS
	public void Open(List<string> dialogIds
					, List<bool> toRights
					, TutorialKind tutorialKind
					, OnEndOfDialogDelegate onEndDialogCallback
					, bool showDimmedEventBlock = false
					, bool waitForNext = false)
	{
		// The name of the tutorial kind, such as TUTORIAL_QUEST, is the localization sheet in
		// which the ids are looked up.
		myDialogSheetName = tutorialKind.ToString();
		myDialogList = dialogIds;

		if(toRights == null)
		{
			myToRightList.Clear();
		}
		else
		{
			myToRightList = toRights;
		}

		onEndOfDialog = onEndDialogCallback;

		if (ParentEventBlock != null)
		{
			UIWindow.ShowParentObject(ParentEventBlock, showDimmedEventBlock);
		}

		// Already open in wait-for-next mode: the window is not reopened, and the new lines start
		// from index 0 after a frame.
		if (IsOpened && myWaitForNextDialogs)
		{
			StartCoroutine(WaitToSetNextDialog(onEndDialogCallback, waitForNext));
		}
		else
		{
			onEndOfDialog = onEndDialogCallback;
			myWaitForNextDialogs = waitForNext;
			Open(true);
		}
	}
	
	public IEnumerator WaitToSetNextDialog(OnEndOfDialogDelegate onEndDialogCallback, bool waitForNext)
	{
		yield return new WaitForEndOfFrame();
		
		// Callback and mode are replaced only after the frame wait, and the display then restarts
		// at the first line.
		onEndOfDialog = onEndDialogCallback;
		myWaitForNextDialogs = waitForNext;
		
		myCurDialogIndex = 0;
		ShowDialogAt(myCurDialogIndex);
	}

	public void Open(
		string[] dialogIds
		, bool[] toRights
		, TutorialKind tutorialKind
		, OnEndOfDialogDelegate onEndDialogCallback
		, bool showDimmedEventBlock = false
		, bool waitForNext = false)
	{
		// Arrays are copied into new lists; a null array makes the List constructor throw.
		Open(
			new List<string>(dialogIds)
			, new List<bool>(toRights)
			, tutorialKind
			, onEndDialogCallback
			, showDimmedEventBlock
			, waitForNext);
	}
	#endregion

	#region OPEN/CLOSE FUNCTIONS
	public override void Open(bool waitForSetting = false)
	{
		Init();

		base.Open(waitForSetting);

		// Alpha is forced to zero after the base open so the fade starts from invisible;
		// OnButtonClick ignores clicks until alpha reaches 1.
		myPanelFader.TargetUIPanel.alpha = 0.0f;
		myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn, OnEndOfFade);
	}
	
	public override void Close()
	{
		myIsFadingOut = true;
		// The window is not closed here; base.Close runs in OnEndOfFade once the fade-out ends.
		myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut, OnEndOfFade);
	}
	#endregion

	private void Init()
	{
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if (myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
		}
		
		if (myPanelFader == null)
		{
			myPanelFader = GetComponent<UIPanelFader>();
		}
	}
	
	private void UpdateValues(bool isOpening)
	{
		// Clears both speakers and the text on both open and close.
		Reset();
		
		if (isOpening)
		{
			// An empty line list leaves the dialog blank; the next OK press then closes it.
			if (myDialogList.Count == 0)
			{
				ZENTATROLogger.Log("Opened for no feeded dialogs", ZENTATROLogger.LEVEL.ERROR);
				return;
			}

			myCurDialogIndex = 0;
			ShowDialogAt(myCurDialogIndex);
		}
	}
	
	private void Reset()
	{
		GetUISprite("Sprite_speakerLeft").enabled = false;
		GetUISprite("Sprite_speakerRight").enabled = false;

		GetUILabel("Label_questDialog").text = string.Empty;
		
		// Default
		SetWordBubbleDirection(true);
	}
	
	private void ShowDialogAt(int index)
	{
		if (myDialogList.Count > 0)
		{
			// An index past the text list keeps the previous text but still reads the side list
			// for the speakers.
			if (myDialogList.Count > index)
			{
				GetUILabel("Label_questDialog").text = LocalizeUILabel.Get(myDialogList[index], myDialogSheetName);
			}
			
			if (!GetUISprite("Sprite_speakerLeft").enabled)
			{
				GetUISprite("Sprite_speakerLeft").enabled = true;
			}
			if (!GetUISprite("Sprite_speakerRight").enabled)
			{
				GetUISprite("Sprite_speakerRight").enabled = true;
			}
			
			// True puts the mascot sprite on the right, false the player avatar on the left.
			if (myToRightList[index])
			{
				GetUISprite("Sprite_speakerLeft").spriteName = "0000";
				GetUISprite("Sprite_speakerRight").spriteName = TUTORIAL_GUIDE_SPRITE;
			}
			else
			{
				GetUISprite("Sprite_speakerLeft").spriteName = UIOptions.AVATAR_SPRITENAME;
				GetUISprite("Sprite_speakerRight").spriteName = "0000";
			}
			SetWordBubbleDirection(myToRightList[index]);
		}
	}
	
	private void SetWordBubbleDirection(bool toRight)
	{
		UISprite tailSprite = GetUISprite("Sprite_tail");
		if (toRight)
		{
			// Mirroring the tail's parent on x flips the bubble: x scale 1 points it right and -1
			// points it left.
			tailSprite.transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		else
		{
			tailSprite.transform.parent.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}
	}
	
	private void OnButtonClick(UIButton button)
	{
		// Ignored unless the window is open, fully faded in and not fading out.
		if (!myWindow.IsOpened || myPanelFader.TargetUIPanel.alpha < 1.0f || myIsFadingOut )
		{
			return;
		}
		
		if (button == GetUIButton("Button_ok"))
		{
			myCurDialogIndex++;
			
			if (myDialogList.Count == 0)
			{
				Close();
				return;
			}

			// Past the last line: with 3 lines, the index has just reached 3.
			if (myDialogList.Count <= myCurDialogIndex)
			{
				if (!myWaitForNextDialogs)
				{
					Close();
				}
				else if (onEndOfDialog != null)
				{
					onEndOfDialog();
					// Cleared so the callback fires once; the next lines arrive through a new
					// Open.
					onEndOfDialog = null;
				}
			}
			else
				ShowDialogAt(myCurDialogIndex);
			
		}
	}
	
	public void OnEndOfFade(UIPanelFader.FadeKind finishedFade)
	{
		if (finishedFade == UIPanelFader.FadeKind.FadeIn)
		{
		}
		else if (finishedFade == UIPanelFader.FadeKind.FadeOut)
		{
			// Only now does the window really close and the end callback run once, after which
			// clicks are accepted again.
			base.Close();
			
			if (onEndOfDialog != null)
			{
				onEndOfDialog();
				onEndOfDialog = null;
			}
			myIsFadingOut = false;
		}
	}
}
