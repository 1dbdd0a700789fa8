/*
 * Fills one arena reward row with a rank range label and a single reward icon with its count. Only
 * one reward is shown, picked in the order coin, then gem, then hench box.
 */
using UnityEngine;

public class SlotArenaRewardInfo : MonoBehaviour 
{
    // MUST-HAVE MEMBER VARIABLES
    public UILabel  labelRange;
    public UILabel  labelCount;
	public UISprite spriteItem;
	
    private const string BRONZEBOX = "bronze";
    private const string SILVERBOX = "silver";
    private const string GOLDBOX = "gold";
    
    public void setInfo (PVPRankingReward _data)
    {
        // A type other than RANKED or Percentage leaves labelRange as it was.
        if (_data.Type == PVPRankingReward.RankType.RANKED)
        {
            labelRange.text = string.Format("{0} ~ {1}", _data.RankingMin, _data.RankingMax);
        }
        else if (_data.Type == PVPRankingReward.RankType.Percentage)
        {
            labelRange.text = string.Format("{0} ~ {1}%", _data.RankingMin, _data.RankingMax);
        }
        
        // For example, RewardCoin 0 and RewardGem 50 skip the coin branch and show icon_gem with x
        // 50.
        if (_data.RewardCoin > 0)
        {
			spriteItem.spriteName = "icon_coin";
			labelCount.text = string.Format("x {0}", _data.RewardCoin);
        }
        else if (_data.RewardGem > 0)
        {
			spriteItem.spriteName = "icon_gem";
			labelCount.text = string.Format("x {0}", _data.RewardGem);
        }
        else if (_data.RewardHenchBoxNumber > 0)
        {
            string _name = _data.RewardHenchBox.IconName;
			string _icon = null;

            // The words are checked in the order bronze, silver, gold, so the first match wins. A
            // name that holds none of them leaves _icon null, and that null is still assigned to
            // the sprite.
            if (_name.Contains(BRONZEBOX))
            {
                _icon = "icon_bronzeBox";
            }
            else if (_name.Contains(SILVERBOX))
            {
				_icon = "icon_silverBox";
            }
            else if (_name.Contains(GOLDBOX))
            {
				_icon = "icon_goldBox";
            }

			spriteItem.spriteName = _icon;
			labelCount.text = string.Format("x {0}", _data.RewardHenchBoxNumber);
        }
    }
}
