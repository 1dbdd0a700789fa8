// Stand-in for NGUI's UIInput, written from the game's calls: a text field holding its value.
// Text typed on it (UICamera.TypeText) is added to the value, '\b' erases the last character, and
// any change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mValue = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? string.Empty;
            if (mValue == v)
            {
                return;
            }
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }

    void OnInput(string text)
    {
        if (!enabled || string.IsNullOrEmpty(text))
        {
            return;
        }
        string v = mValue;
        foreach (char c in text)
        {
            if (c == '\b')
            {
                if (v.Length > 0)
                {
                    v = v.Substring(0, v.Length - 1);
                }
            }
            else
            {
                v += c;
            }
        }
        value = v;
    }
}
