// Stand-in for the iOS native plugin's ISN_Singleton, written from the game's calls: the one
// instance of a plugin controller, made on first use. Every controller raises its results as
// events.
using UnionAssets.FLE;

public class ISN_Singleton<T> : EventDispatcher where T : ISN_Singleton<T>, new()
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
