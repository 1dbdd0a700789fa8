/*
 * Shows one daily mission in a slot. SetInfo fills the icon, description, bonus points and reward
 * from DailyMissionData. It sets a progress bar and label and allows clicks only on a mission that
 * is cleared and not yet collected.
 */
using UnityEngine;

public class UIDailyMissionSlot : MonoBehaviour
{
    public UISprite spriteIcon;
    public UISprite spriteRewardIcon;
    public UILabel labelRewardCount;
	 public UILabel labelExplain;
    public UILabel labelBonusPoint;
    public UISlider sliderReward;
    public UIButton button;
    public UILabel labelCount;
    public BoxCollider buttonCollider;

    /// <summary>
    /// Matched against the selected mission's ID when the list redraws one slot.
    /// </summary>
    public string ID;

    #region Public methods
    public void SetInfo(DailyMissionData data)
    {
        ID = data.ID;
        spriteIcon.spriteName = data.TargetIcon;
        labelExplain.text = LocalizeUILabel.Get(data.DescriptionID, "DAILYMISSION");
        labelBonusPoint.text = string.Format(LocalizeUILabel.Get("LABEL_DAILYMISSION_BONUSPOINT", "UI_LABEL"), data.RewardBonusPoints);

        // Coins take precedence over gems; with neither, the reward icon and count keep their
        // previous values.
        if(data.RewardCoins > 0)
        {
            spriteRewardIcon.spriteName = "icon_coin";
            labelRewardCount.text = data.RewardCoins.ToString();
        }
        else if(data.RewardGems > 0)
        {
            spriteRewardIcon.spriteName = "icon_gem";
            labelRewardCount.text = data.RewardGems.ToString();
        }

        // Collected missions show an empty bar and cannot be clicked.
        if(data.GetReward == true)
        {
            sliderReward.value = 0;
            labelCount.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_COMPLETE", "UI_LABEL");
            buttonCollider.enabled = false;
        }
        else
        {
            // Progress counts down from the maximum: MaxCountCondition 5 and CountCondition 2 give
            // 3, a bar at 0.6 and "3 / 5".
            int count = data.MaxCountCondition - data.CountCondition;
            sliderReward.value = (float)count / data.MaxCountCondition;
            
            // Only a cleared but uncollected mission enables its collider, so other slots never
            // reach the click handler.
            if(data.IsCleared == true)
            {
                labelCount.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_COLLECT", "UI_LABEL");
                buttonCollider.enabled = true;
            }
            else
            {
                buttonCollider.enabled = false;
                labelCount.text = string.Format("{0} / {1}", count, data.MaxCountCondition);
            }
        }
    }

    public void SetButton(int index)
    {
        // This name is the key the window's mission dictionary uses to find the mission behind a
        // click.
        button.gameObject.name = string.Format("button_dailyMission{0}", index);
    }
    #endregion
}
