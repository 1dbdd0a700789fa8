using UnityEngine;

/// <summary>
/// Changes scenes for the whole game. It lives on an object of the first scene and is kept across
/// scene loads; a copy that comes with a later load of that scene removes itself. Each load shows
/// the loading screen, starts the scene asynchronously and tells LoadSceneDelegate about it.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public delegate void OnLoadSceneDelegate(string sceneName, AsyncOperation asyncOp);

    /// <summary>
    /// Told of every scene load as it starts, with the operation to poll for its end.
    /// </summary>
    public static OnLoadSceneDelegate LoadSceneDelegate;

    /// <summary>
    /// The loads of the scenes that come up together with the first one; the scene changes wait
    /// for them too. Null while there are none.
    /// </summary>
    public AsyncOperation[] AsyncOpForLoadSceneAtStart = null;

    private static SceneLoader mySingleton = null;

    public static SceneLoader Singleton
    {
        get { return mySingleton; }
    }

    void Awake()
    {
        if (mySingleton != null && mySingleton != this)
        {
            Destroy(gameObject);
            return;
        }

        mySingleton = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    /// <summary>
    /// A logout brings up the loading screen in its start layout, with the logo and the login
    /// buttons to come; any other load shows it with a tip.
    /// </summary>
    public AsyncOperation LoadScene(string sceneName, bool isForLogout = false)
    {
        if (UILoadingScreen.Singleton != null)
        {
            if (isForLogout)
            {
                UILoadingScreen.Singleton.StartLogout();
            }
            else
            {
                UILoadingScreen.Singleton.StartLoadScene();
            }
        }

        AsyncOperation asyncOp = Application.LoadLevelAsync(sceneName);

        if (LoadSceneDelegate != null)
        {
            LoadSceneDelegate(sceneName, asyncOp);
        }

        return asyncOp;
    }
}
