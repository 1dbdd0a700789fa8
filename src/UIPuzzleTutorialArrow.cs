/*
 * Places a tutorial arrow at a screen point and exposes static calls to show, move and close it.
 * Init stores the arrow sprite and its sprite animation in static fields, so TranslateArrow and
 * isPlaying rely on Start having run first. ShowArrow records the target point. The window-change
 * callback moves the arrow there on open and resets the animation on close.
 */
using UnityEngine;

public class UIPuzzleTutorialArrow : UIWindow {
	public UIPuzzleTutorialArrow() {}
    private UIWindow myWindow;
    private UICompRegister myUIRegister;
    /// <summary>
    /// Shared by the static calls and the open callback; the arrow is placed here on each open.
    /// </summary>
    private static Vector2 PointingAt = Vector2.zero;
    private static UISpriteAnimation spriteAnimation = null;
    private static UISprite spriteArrow = null;

	public static bool isClose = true;

    override public void Start() {
        base.Start();
        Init();
    }

    void Init() {
        if (myWindow == null) {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegister == null) {
            myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
        }
        spriteAnimation = GetUISprite("Sprite_tutorialarrow").gameObject.GetComponent<UISpriteAnimation>();
        spriteArrow = GetUISprite("Sprite_tutorialarrow");
        
    }

    void UpdateValues(bool isOpening) {
        if (isOpening) {
            // Moves the arrow's parent, not the sprite, and keeps the current z, so only x and y
            // change.
            spriteArrow.transform.parent.transform.position = new Vector3(PointingAt.x, PointingAt.y, spriteArrow.transform.position.z);
			isClose = false;
        }
        else{
            spriteAnimation.Reset();
        }
    }

    static public bool ShowArrow(float xPos, float yPos) {
        UIWindow arrowWindow = GetUIWindowWithName("UIPuzzleTutorialArrow");
        PointingAt = new Vector2 (xPos, yPos);
        // An already open window goes through SwitchWindows with itself; Open is used only when it
        // is closed.
        if(arrowWindow.IsOpened) {
            UIWindow.SwitchWindows(arrowWindow, arrowWindow);
        }
        else {
            arrowWindow.Open();
        }
        
        return true;
    }
    
    static public void TranslateArrow(float xPos, float yPos) {
        PointingAt = new Vector2 (xPos, yPos);
        spriteArrow.transform.parent.transform.position = new Vector3(PointingAt.x, PointingAt.y, spriteArrow.transform.position.z);
    }
    
    static public void CloseArrow() {
        isClose = true;
        UIWindow.GetUIWindowWithName("UIPuzzleTutorialArrow").Close();
    }
    
    static public bool isPlaying() {
        return spriteAnimation.isPlaying;
    }
}
