// Stand-in for the Facebook SDK's HttpMethod, written from the game's calls: how a Graph request
// is sent.
namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST
    }
}
