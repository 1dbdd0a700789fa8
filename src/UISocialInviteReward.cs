/*
 * Fills one row of the invite-reward list with the required friend count and the first reward
 * found, checked in the order hench box, coins, gems.
 */
using UnityEngine;

public class UISocialInviteReward : MonoBehaviour {
	
	public UILabel labelLevel;
	public UILabel labelRewardAmount;
	public UISprite spriteRewardType;
	
	public void setItem(SocialInviteReward _data){
		labelLevel.text = string.Format ("{0} Friends", _data.InviteCount);
		
		// With no hench box, coins or gems, the amount and icon keep their previous values.
		if (_data.RewardHenchBox != null)
		{
			labelRewardAmount.text = "1";
			spriteRewardType.spriteName = _data.RewardHenchBox.IconName;
		}
		else if (_data.RewardCoin > 0)
		{
			labelRewardAmount.text = _data.RewardCoin.ToString();
			spriteRewardType.spriteName = "icon_coin";
		}
		else if (_data.RewardGem > 0)
		{
			labelRewardAmount.text = _data.RewardGem.ToString();
			spriteRewardType.spriteName = "icon_gem";
		}
	}
}
