/*
 * Plays a reward box loot animation and tracks whether it has finished. Each frame, Update marks
 * the animation ended once the Animation component stops playing. Opening the window and Close
 * both clear that flag, so IsAnimationEnd reads true only after a play runs out. setItemInfo picks
 * which reward sprite shows, and the tap button jumps the "Take 001" clip forward to the skip
 * time.
 */
using UnityEngine;

public class UIPuzzleRewardBoxAni : UIWindow {
    public enum ITEMKIND {
        NONE,
        PUZZLE,
        EQ
    }
    private UIWindow myWindow;
    private UICompRegister myUIRegister;
    public Animation LootAnimation;
    bool myIsAnimationEnd = false;
    public UILabel labelTaptoContinue;


    /// <summary>
    /// Seconds into the "Take 001" clip that a tap jumps to; taps at or past this point do nothing.
    /// </summary>
    private float AnimationSkipTime = 11.0f;



    public UIPuzzleRewardBoxAni() {}

    public bool IsAnimationEnd
    {
        get
        {
            return myIsAnimationEnd;
        }
    }
	override public void Start () {
        base.Start();	
        Init();    	
	}
	
	// Update is called once per frame
	override public void Update () {
        base.Update();
        if(LootAnimation.isPlaying == false)
        {
            // Set from the per-frame check rather than a callback, so the flag turns true on the
            // first frame after the clip stops, including after a skip lets it run out.
            myIsAnimationEnd = true;
        }

	}

    void OnDestroy() {
    }

    override public void Close() {

        myIsAnimationEnd = false;
        base.Close();
    }


    void Init() {
        if(myWindow == null) {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if(myUIRegister==null) {
            myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
            myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
        }
    }

    void UpdateValues(bool isOpening) {
        if(isOpening) {
            myIsAnimationEnd = false;

            labelTaptoContinue.enabled = true;
        } else {
            myIsAnimationEnd = true;
        }
    }

    public void setItemInfo(ITEMKIND kind)
    {
        // NONE matches neither branch and leaves both sprites as they were.
        if (kind == ITEMKIND.PUZZLE)
        {
            UIWindow.ShowParentObject(GetUISprite("Sprite_Puzzle").gameObject, true);
            UIWindow.ShowParentObject(GetUISprite("Sprite_Eq").gameObject, false);
        }
        else if (kind == ITEMKIND.EQ)
        {
            UIWindow.ShowParentObject(GetUISprite("Sprite_Puzzle").gameObject, false);
            UIWindow.ShowParentObject(GetUISprite("Sprite_Eq").gameObject, true);
        }
    }


    //CallBack
    void OnButtonClick(UIButton button) {
        if (GetUIButton("Button_Tap") == button) // button_tap
        {
            {
                if (LootAnimation["Take 001"].time >= AnimationSkipTime)
                {
                    return;
                }

                LootAnimation["Take 001"].time = AnimationSkipTime;
            }
        }
	}
}
