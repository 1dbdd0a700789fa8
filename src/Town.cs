/*
 * A window that, on its first Start or Open, registers its own UpdateValues as the window-change
 * callback and routes its layer's button clicks to OnButtonClick. Close clears the fading flag and
 * then hands off to the base close. GetTown finds the instance by the window name "Town".
 */
using UnityEngine;

///<summary>
/// 타운 윈도우
///</summary>
public class Town : UIWindow
{
    public Color SceneColor;

    private UIWindow myWindow;
    private UICompRegister myUIRegiter;
    /// <summary>
    /// Cleared on every Close. OnButtonClick ignores clicks while this flag is false.
    /// </summary>
    private bool myIsFinishedFading = false;

    public override void Start()
    {
        base.Start();
        Init();
    }

    public override void Open(bool waitForSetting = false)
    {
        // Init runs before base.Open so the callbacks are bound first. Its null checks make
        // repeated opens bind them only once.
        Init();

        base.Open(waitForSetting);
    }
    
    public override void Close()
    { 
        myIsFinishedFading = false;
        base.Close();				// Do Not Distroy
    }

    ///<summary>
    /// 초기화 함수..
    ///</summary>
    private void Init()
    {
        // 리스너 이벤트 바인딩
        if(myWindow == null)
        {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if(myUIRegiter == null)
        {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
            myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
        }
    }

    ///<summary>
    /// UI 값 업데이트..
    ///</summary>
    private void UpdateValues(bool isOpening)
    {
    }

    #region event

    ///<summary>
    /// 타운 윈도우를 반환합니다.
    ///</summary>
    public static Town GetTown()
    {
        return UIWindow.GetUIWindowWithName("Town") as Town;
    }

    ///<summary>
    /// 윈도우 객체를 반환합니다.
    ///</summary>
    public UIWindow GetUIWindow()
    {
        return myWindow;
    }
      
    private void OnButtonClick(UIButton button)
    {
        // Clicks are dropped while the window is closed or the fading flag is unset.
        if (myWindow.IsOpened == false || myIsFinishedFading == false)
        {
            return;
        }
    }

    // 애니매이션 끝..
    private void EndOfAnimation()
    {
        base.Close();
    }

    #endregion event
}
