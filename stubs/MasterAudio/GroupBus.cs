// Stand-in for DarkTonic MasterAudio's GroupBus, written from the game's calls: a named bus and
// its volume.
public class GroupBus
{
    public string busName;
    public float volume = 1f;

    public GroupBus(string busName)
    {
        this.busName = busName;
    }
}
