// Stand-in for NGUI's UIButton, written from the game's calls: a clickable object that runs its
// onClick list when UICamera clicks it, while enabled. Its state shows on a sprite by name.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // The sprite showing the button; the UISprite of the button's own object when not set.
    public UISprite target;

    private string mNormalSprite;
    private bool mIsEnabled = true;

    // The sprite name the button shows.
    public string normalSprite
    {
        get
        {
            UISprite sprite = GetTarget();
            if (mNormalSprite == null && sprite != null)
            {
                mNormalSprite = sprite.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetTarget();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    // A button switched off takes no touches: its collider is switched with it.
    public bool isEnabled
    {
        get { return mIsEnabled; }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
            }
        }
    }

    void OnClick()
    {
        if (enabled && mIsEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }

    private UISprite GetTarget()
    {
        if (target == null)
        {
            target = GetComponent<UISprite>();
        }
        return target;
    }
}
