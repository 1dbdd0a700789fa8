// Stand-in for the Facebook SDK's FBResult, written from the game's calls: the text of an answer,
// or its error.
public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }
}
