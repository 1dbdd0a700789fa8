// Stand-in for the Android native plugin's GoogleCloudMessageService, written from the game's
// calls. No push service can be reached here, so registering the device makes its token here, from
// this machine's device id, as the Google Play stand-in signs in a local player, and answers
// "cloud_message_service_registration_recived"; no message ever arrives.
public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    public string registrationId = string.Empty;
    public string lastMessage = string.Empty;

    public void InitPushNotifications()
    {
    }

    public void RgisterDevice()
    {
        registrationId = "standin-" + UnityEngine.SystemInfo.deviceUniqueIdentifier;
        dispatch("cloud_message_service_registration_recived");
    }
}
