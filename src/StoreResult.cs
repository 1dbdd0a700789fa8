/*
 * Plays a loot-box opening animation inside a window and closes the window when the animation
 * ends. setItemInfo picks one of three animation prefabs by a substring of the item name and
 * instantiates it under this window. It must run before the window opens, because opening restarts
 * the clip without a null check. After the window opens, Update watches the clip: when it stops,
 * it marks the result complete, destroys the instance and closes the window. A tap on Button_Tap
 * jumps the clip forward to AnimationSkipTime.
 */
using System;

public class StoreResult : UIWindow
{
	private const string BRONZEBOX = "bronze";
    private const string SILVERBOX = "silver";
    private const string GOLDENBOX = "gold";
    private int mySelectAnimationNumber;
    private UIWindow myWindow;
    private UICompRegister myUiRegiter;
    public UnityEngine.Animation[] StoreAnimation;
    private UnityEngine.Animation myCurAnimation;
    private bool isInit;
    private bool isCompelete;
    public UILabel labelTaptoContinue;
    /// <summary>
    /// Clip time in seconds that a tap jumps to; taps at or past this time are ignored.
    /// </summary>
    private float AnimationSkipTime = 11f;
	public bool getCompelete
	{
		get
		{
			return this.isCompelete;
		}
	}

    public override void Start()
    {
        base.Start();
        this.Init();
    }
    
    private void OnDestroy()
    {
        
    }

	public override void Update()
	{
		base.Update();
		// isInit keeps this from firing before the first open has started the clip.
		if (this.myCurAnimation != null && !this.isCompelete && this.isInit && !this.myCurAnimation.isPlaying)
		{
			this.isCompelete = true;
			UnityEngine.Object.Destroy(this.myCurAnimation.gameObject);
			this.myWindow.Close();
		}
		// Escape only shows a toast here; this window does not close on it.
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
		{
			UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			return;
		}
	}
	public void setItemInfo(string _itemName, bool lucky = false)
	{
		// Names are checked in bronze, silver, gold order, so a name containing several of them
		// matches the first. An unmatched name only logs an error and reuses the previous index,
		// which is 0 on a fresh instance.
		if (_itemName.Contains(StoreResult.BRONZEBOX))
		{
			this.mySelectAnimationNumber = 0;
		}
		else if (_itemName.Contains(StoreResult.SILVERBOX))
		{
			this.mySelectAnimationNumber = 1;
		}
		else if (_itemName.Contains(StoreResult.GOLDENBOX))
		{
			this.mySelectAnimationNumber = 2;
		}
		else
		{
			ZENTATROLogger.Log("Error HenchBoxName ", ZENTATROLogger.LEVEL.ERROR);
		}
		this.myCurAnimation = UnityEngine.Object.Instantiate(this.StoreAnimation[this.mySelectAnimationNumber]) as UnityEngine.Animation;
		lootSequenceEvents component = this.myCurAnimation.gameObject.GetComponent<lootSequenceEvents>();
		if (component != null)
		{
			component.SetLucky(lucky);
		}
		this.myCurAnimation.transform.parent = base.gameObject.transform;
		// Unlike SetLucky above, this call dereferences the component without a null check.
		this.myCurAnimation.gameObject.GetComponent<lootSequenceEvents>().SetLabel(this.labelTaptoContinue);
		this.myCurAnimation.transform.localPosition = new UnityEngine.Vector3(-50f, 0f, 0f);
		this.myCurAnimation.gameObject.SetActive(true);
	}
    private void Init()
    {
        if (this.myWindow == null)
        {
            this.myWindow = base.GetComponent<UIWindow>();
            this.myWindow.OnWindowChange = new UIWindow.OnWindowChangeDelegate(this.UpdateValues);
        }
        if (this.myUiRegiter == null)
        {
            this.myUiRegiter = UICompRegister.GetUICompRegisterForLayer(base.gameObject);
            this.myUiRegiter.SetOnButtonClickDelegate(new UICompRegister.OnButtonClickDelegate(this.OnButtonClick));
        }
    }
    private void UpdateValues(bool _isOpening)
    {
        if (_isOpening)
        {
            this.isCompelete = false;
            // Restarts the clip from the beginning on every open, so reopening replays the whole
            // sequence.
            this.myCurAnimation["Take 001"].time = 0f;
            this.myCurAnimation.Play();
            this.isInit = true;
            this.labelTaptoContinue.enabled = true;
        }
        else if (this.myCurAnimation != null)
        {
            UnityEngine.Object.Destroy(this.myCurAnimation.gameObject);
        }
    }
    private void OnButtonClick(UIButton _button)
    {
        if (!this.myWindow.IsOpened)
        {
            return;
        }
        // Tap skip: at 4 s the clip jumps to 11 s; at 12 s nothing changes.
        if (base.GetUIButton("Button_Tap", null) == _button && !this.isCompelete)
        {
            if (this.myCurAnimation["Take 001"].time >= this.AnimationSkipTime)
            {
                return;
            }
            this.myCurAnimation["Take 001"].time = this.AnimationSkipTime;
        }
    }
}
