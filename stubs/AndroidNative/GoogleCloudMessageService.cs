// Stand-in for the Android native plugin's GoogleCloudMessageService, written from the game's
// calls. No push service can be reached here, so registering the device answers
// "cloud_message_service_registration_failed" and no message ever arrives.
public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    public string registrationId = string.Empty;
    public string lastMessage = string.Empty;

    public void InitPushNotifications()
    {
    }

    public void RgisterDevice()
    {
        dispatch("cloud_message_service_registration_failed");
    }
}
