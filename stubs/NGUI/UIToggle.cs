// Stand-in for NGUI's UIToggle, written from the game's calls: a checkbox holding its value.
// A click while enabled flips it, and any change of value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mValue = false;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
