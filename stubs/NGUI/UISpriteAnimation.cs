// Stand-in for NGUI's UISpriteAnimation, written from the game's calls: plays, on the UISprite of
// its object, the atlas sprites whose names start with namePrefix, one after another in name order.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = string.Empty;
    public bool loop = true;

    private UISprite mSprite;
    private List<string> mNames;
    private float mDelta = 0f;
    private int mIndex = 0;
    private bool mActive = true;

    // False once a pass that doesn't loop has shown its last frame.
    public bool isPlaying
    {
        get { return mActive; }
    }

    void Start()
    {
        RebuildSpriteList();
    }

    void Update()
    {
        if (!mActive || framesPerSecond <= 0)
        {
            return;
        }
        if (mNames == null)
        {
            RebuildSpriteList();
        }
        if (mNames.Count == 0)
        {
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (mIndex + 1 < mNames.Count)
            {
                mIndex++;
            }
            else if (loop)
            {
                mIndex = 0;
            }
            else
            {
                mActive = false;
                return;
            }
            mSprite.spriteName = mNames[mIndex];
        }
    }

    // Starts again from the first frame.
    public void Reset()
    {
        if (mNames == null)
        {
            RebuildSpriteList();
        }
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        if (mSprite != null && mNames.Count > 0)
        {
            mSprite.spriteName = mNames[0];
        }
    }

    private void RebuildSpriteList()
    {
        mNames = new List<string>();
        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }
        if (mSprite != null && mSprite.atlas != null)
        {
            foreach (UISpriteData data in mSprite.atlas.spriteList)
            {
                if (string.IsNullOrEmpty(namePrefix) || data.name.StartsWith(namePrefix))
                {
                    mNames.Add(data.name);
                }
            }
            mNames.Sort();
        }
    }
}
