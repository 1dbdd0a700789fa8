// Stand-in for the event object of the native plugins' event system (UnionAssets.FLE), written from
// the game's calls: what an event carries to its listeners.
namespace UnionAssets.FLE
{
    public class CEvent
    {
        public object data;

        public CEvent(object data)
        {
            this.data = data;
        }
    }
}
