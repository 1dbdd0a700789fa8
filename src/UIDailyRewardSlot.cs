/*
 * Drives one day's tile in the daily reward grid, switching it between an unclaimed look and a
 * claimed look. The parent window first fills the amount labels and the booster marker through
 * setRewardIcon, then calls setReward for each day already reached. Start caches the tween
 * components and resets the tile to unclaimed, so setReward depends on Start having run first, and
 * a Start that runs later would undo it.
 */
using UnityEngine;

public class UIDailyRewardSlot : MonoBehaviour
{
    public GameObject unclaime;
    public GameObject claime;
    public GameObject tick;
    public GameObject boosterObj;

    public UISprite sprite_unclaimeIcon;
    public UISprite sprite_claimeIcon;

    public UILabel label_unclaimeAmount;
    public UILabel label_claimeAmount;
    public UILabel label_BoostCount;

    /// <summary>
    /// Cached in Start from the claimed object and the tick; setReward stops them for days before
    /// the current one.
    /// </summary>
    private TweenPosition tweenPosition;
    private TweenScale tweenScale;

	//-------------------------------------------------------------------------------------
    public void Start()
    {
        tweenPosition = claime.GetComponent<TweenPosition>();
        tweenScale = tick.GetComponent<TweenScale>();

        UIWindow.ShowParentObject(unclaime, true);
        UIWindow.ShowParentObject(claime, false);
    }

	//-------------------------------------------------------------------------------------
    public void setRewardIcon( DailyRewardData data, bool isBooster = false )
    {
        // Coins take priority over gems; if both are zero or less, the labels keep whatever text
        // they already had.
        if (data.RewardCoins > 0)
        {
            label_unclaimeAmount.text = data.RewardCoins.ToString();
            label_claimeAmount.text = data.RewardCoins.ToString();
        }
        else if (data.RewardGems > 0)
        {
            label_unclaimeAmount.text = data.RewardGems.ToString();
            label_claimeAmount.text = data.RewardGems.ToString();
        }

        label_BoostCount.text = string.Format("x {0}", UserDataTable.Singleton.Player.boosterTimes);

        if (isBooster)
            UIWindow.ShowParentObject(boosterObj, true);
        else
            UIWindow.ShowParentObject(boosterObj, false);
    }

	//-------------------------------------------------------------------------------------
    public void setReward( bool isCurRewardAnimation )
    {
        if (!isCurRewardAnimation)
        {
            tweenPosition.enabled = false;
            tweenScale.enabled = false;
        }

        UIWindow.ShowParentObject(unclaime, false);
        UIWindow.ShowParentObject(claime, true);
    }
}
