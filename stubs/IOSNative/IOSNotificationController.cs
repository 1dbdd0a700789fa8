// Stand-in for the iOS native plugin's IOSNotificationController, written from the game's calls.
// No push service can be reached here, so it never raises "device_token_received".
public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
}
