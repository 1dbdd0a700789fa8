// Stand-in for the Android native plugin's GooglePlayConnectionResult, written from the game's
// calls: the outcome of a Google Play sign-in, with its connection result code (0 is success).
public class GooglePlayConnectionResult
{
    public int code;

    public GooglePlayConnectionResult(int code)
    {
        this.code = code;
    }

    public bool IsSuccess
    {
        get { return code == 0; }
    }
}
