/*
 * Shows a quest arrow over a point or over a named control in another window, and closes it after
 * a timeout. The static ShowArrow overloads store the target in PointingAt and open the window. On
 * open, the change callback moves the arrow there and starts the ShowingArrow coroutine, which
 * closes the window after TimeToShow seconds. Closing stops that coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIQuestArrow : UIWindow {
	public UIQuestArrow() {}
    private UIWindow myWindow;
    private UICompRegister myUIRegister;
    /// <summary>
    /// Seconds the arrow stays up before the coroutine closes it.
    /// </summary>
    public static float TimeToShow = 4f;
    public static Vector2 PointingAt = Vector2.zero;
	
	// Use this for initialization
    override public void Start() {
        Init();
        base.Start();
	}
	
	// Update is called once per frame
	override public void Update () {
        base.Update();
	}

    void Init() {
        if (myWindow == null) {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegister == null) {
            myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
        }
    }

    void UpdateValues(bool isOpening) {
        if (isOpening) {
            
            GetUISprite("Sprite_arrow").transform.parent.position = new Vector3(PointingAt.x, PointingAt.y, GetUISprite("Sprite_arrow").transform.position.z);
            StartCoroutine("ShowingArrow");
        }
        else {
            StopCoroutine("ShowingArrow");
        }
    }

    IEnumerator ShowingArrow() {
        float timePassed = 0f; // in sec
        while (true){
            // wait for 0.01 sec
            yield return new WaitForSeconds(0.01f);
            // Each resume adds the frame's Time.deltaTime rather than the requested 0.01 s wait,
            // and the loop ends once that sum reaches TimeToShow, 4 by default.
            timePassed += Time.deltaTime;

            if (timePassed >= TimeToShow) {
                break;
            }
        }
        Close();

    }
	
    static public bool ShowArrow(string targetUIWindowName, string targetUIName) {
        UIWindow targetWindow = GetUIWindowWithName(targetUIWindowName);
        if(targetWindow == null) {
            return false;
        }
        // The prefix before the first underscore picks the component kind: "Button_ok" splits into
        // "Button" and "ok", and "BUTTON" is parsed. A name with no underscore returns false.
        string[] words = targetUIName.Split('_');
        if(words.Length <= 1) {
            return false;
        }
        // Enum.Parse throws if the uppercased prefix is not a UI_COMP_KIND member; kinds other
        // than the three handled below leave thePos at the origin.
        UICompRegister.UI_COMP_KIND kind = (UICompRegister.UI_COMP_KIND)System.Enum.Parse(typeof(UICompRegister.UI_COMP_KIND), words[0].ToUpper());
        Vector3 thePos = new Vector3();
        if(kind == UICompRegister.UI_COMP_KIND.BUTTON) {
            thePos = targetWindow.GetUIButton(targetUIName).transform.position;
        }
        else if(kind == UICompRegister.UI_COMP_KIND.CHECKBOX) {
            thePos = targetWindow.GetUICheckbox(targetUIName).transform.position;
        }
        else if(kind == UICompRegister.UI_COMP_KIND.INPUT) {
            thePos = targetWindow.GetUIInput(targetUIName).transform.position;
        }

        UIWindow bb = GetUIWindowWithName("UIQuestArrow");
        PointingAt = new Vector2(thePos.x, thePos.y);
        if(bb.IsOpened) {
            UIWindow.SwitchWindows(bb, bb);
        }
        else {
            bb.Open();
        }
        
        return true;
    }
    
    static public bool ShowArrow(float xPos, float yPos) {
        UIWindow bb = GetUIWindowWithName("UIQuestArrow");
        PointingAt = new Vector2 (xPos, yPos);
        if(bb.IsOpened) {
            UIWindow.SwitchWindows(bb, bb);
        }
        else {
            bb.Open();
        }
        
        return true;
    }
    
    static public void CloseArrow() {
        GetUIWindowWithName("UIQuestArrow").Close();
    }
}
