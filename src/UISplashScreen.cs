using UnityEngine;
using System.Collections;

public class UISplashScreen : UIWindow {
    public float[] TimeToRepresent;
    public UITexture[] SplahsToRepresent;

    public static UISplashScreen Singleton;

    private UIPanel myPanel;
    private UIWindow myWindow;
    private UICompRegister myUIRegiter;
    private static bool myIsSplashHasBeenPresented = false;

    public UIWindow GetUIWindow() {
        return myWindow;
    }

    void Awake() {
        if (myIsSplashHasBeenPresented) {
            ShowParentObject(gameObject, false);
            Destroy(gameObject);
            return;
        }
    }

    public override void Start() {
        base.Start();
        if (Singleton != null && Singleton != this) {
            Destroy(gameObject);
            return;
        }
        #if UNITY_IOS || UNITY_ANDROID
        Handheld.PlayFullScreenMovie("WelvinorLogo.mov",
                                     Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        #endif
        
        
        Singleton = this;
        myIsOpened = true;

        Init();
        if (!myIsSplashHasBeenPresented) {
            StartCoroutine(PresetningSplashScreen());
        }
    }

    void Init() {
        if (myWindow == null) {
            myWindow = this;
        }

        if (myUIRegiter == null) {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
        }

        if (myPanel == null) {
            myPanel = GetComponent<UIPanel>();
        }
    }

    private IEnumerator PresetningSplashScreen() {
        int i = 0;
        for (i = 0; i < SplahsToRepresent.Length - 1; i++) {
            yield return new WaitForSeconds(TimeToRepresent[i]);
            SplahsToRepresent[i].enabled = false;
        }
        yield return new WaitForSeconds(TimeToRepresent[i]);

        myIsSplashHasBeenPresented = true;

        Application.LoadLevel("load");
    }
}
