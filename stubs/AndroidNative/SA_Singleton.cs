// Stand-in for the Android native plugin's SA_Singleton, written from the game's calls: the one
// instance of a plugin manager, made on first use. Every manager raises its results as events.
using UnionAssets.FLE;

public class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new()
{
    private static T myInstance;

    public static T instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = new T();
            }
            return myInstance;
        }
    }
}
