// Stand-in for the Android native plugin's AndroidRateUsPopUp, written from the game's calls. No
// dialog can be shown here: the popup answers OnComplete on a later frame with the choice a caller
// has set beforehand in the static Choice (the name of an AndroidDialogResult member: "RATED",
// "REMIND" or "DECLINED"), "REMIND" ("later") when none was set. OnComplete takes the game's
// AndroidDialogResult, an enum the game's sources define, so it is held as a plain Delegate and
// its answer is made from the name.
using System;
using UnityEngine;

public class AndroidRateUsPopUp : MonoBehaviour
{
    public static string Choice = "REMIND";

    public string title;
    public string message;
    public string url;
    public Delegate OnComplete;

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        AndroidRateUsPopUp popup = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
        popup.title = title;
        popup.message = message;
        popup.url = url;
        return popup;
    }

    private void Update()
    {
        if (OnComplete != null)
        {
            Type result = OnComplete.Method.GetParameters()[0].ParameterType;
            OnComplete.DynamicInvoke(Enum.Parse(result, Choice));
        }
        Destroy(gameObject);
    }
}
