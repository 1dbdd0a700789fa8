// Stand-in for the Android native plugin's GooglePlayResult, written from the game's calls: the
// answer to a Google Play games request.
public class GooglePlayResult
{
    public bool isSuccess;
    public string message;

    public GooglePlayResult(bool isSuccess, string message)
    {
        this.isSuccess = isSuccess;
        this.message = message;
    }

    public bool isFailure
    {
        get { return !isSuccess; }
    }
}
