// Stand-in for the Android native plugin's GooglePlayConnection, written from the game's calls.
// Google Play games services can't be had here: connect signs in a local player at once
// ("player_connected", then a successful connection result), and a disconnect raises
// "player_disconnected".
using System;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public bool IsConnected { get; private set; }

    public void connect()
    {
        if (!IsConnected)
        {
            IsConnected = true;
            dispatch("player_connected");
        }
        if (ActionConnectionResultReceived != null)
        {
            ActionConnectionResultReceived(new GooglePlayConnectionResult(0));
        }
    }

    internal void Disconnect()
    {
        if (IsConnected)
        {
            IsConnected = false;
            dispatch("player_disconnected");
        }
    }
}
