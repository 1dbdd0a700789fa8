// Stand-in for the Android native plugin's AndroidRateUsPopUp, written from the game's calls. No
// dialog can be shown here, so nobody answers it: OnComplete is kept and never called.
// OnComplete takes the game's AndroidDialogResult, an enum the game's sources define, so it is
// held as a plain Delegate.
using System;

public class AndroidRateUsPopUp
{
    public string title;
    public string message;
    public string url;
    public Delegate OnComplete;

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        AndroidRateUsPopUp popup = new AndroidRateUsPopUp();
        popup.title = title;
        popup.message = message;
        popup.url = url;
        return popup;
    }
}
