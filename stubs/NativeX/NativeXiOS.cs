// Stand-in for the NativeX SDK's iOS configuration, written from the game's calls.
public class NativeXiOS
{
    public string appId;
    public string publisherUserId;

    public NativeXiOS(string appId, string publisherUserId)
    {
        this.appId = appId;
        this.publisherUserId = publisherUserId;
    }
}
