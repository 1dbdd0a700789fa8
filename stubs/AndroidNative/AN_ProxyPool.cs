// Stand-in for the Android native plugin's AN_ProxyPool, written from the game's calls: it calls
// static Java methods, and there is no Java side here, so a call does nothing.
public static class AN_ProxyPool
{
    public static void CallStatic(string className, string methodName, params object[] args)
    {
    }
}
