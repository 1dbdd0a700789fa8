// Stand-in for the NativeX SDK's Android configuration, written from the game's calls.
public class NativeXAndroid
{
    public string appId;
    public string publisherUserId;
    public bool disableLegacyIDs;

    public NativeXAndroid(string appId, string publisherUserId)
    {
        this.appId = appId;
        this.publisherUserId = publisherUserId;
    }
}
