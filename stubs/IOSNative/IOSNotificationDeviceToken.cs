// Stand-in for the iOS native plugin's IOSNotificationDeviceToken, written from the game's calls:
// the push token a device registration answers with.
public class IOSNotificationDeviceToken
{
    public string tokenString;

    public IOSNotificationDeviceToken(string tokenString)
    {
        this.tokenString = tokenString;
    }
}
