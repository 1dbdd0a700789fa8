// Stand-in for the Facebook SDK's FacebookDelegate, written from the game's calls: the callback
// that gets an FBResult.
public delegate void FacebookDelegate(FBResult result);
