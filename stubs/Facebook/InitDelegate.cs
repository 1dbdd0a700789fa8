// Stand-in for the Facebook SDK's InitDelegate, written from the game's calls: called when
// FB.Init is done.
namespace Facebook
{
    public delegate void InitDelegate();
}
