// Stand-in for the Android native plugin's GooglePlusAPI, written from the game's calls:
// clearing the default account signs the local player out of Google Play.
public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
    public void ClearDefaultAccount()
    {
        GooglePlayConnection.instance.Disconnect();
    }
}
