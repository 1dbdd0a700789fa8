/*
 * Shows the evolution result creature and its cost. SetHench fills the result slot, SetCost picks
 * the coin or gem icon and prints the amount, and ResetInfo empties both. The slot script is
 * fetched in Start from UIEvolve's result button, so SetHench and ResetInfo need Start to have
 * run.
 */
using UnityEngine;

public class UIEvolveResults : MonoBehaviour {

	public enum CoinType
	{
		Basic = 0,
		Premium,
	}

	public UILabel LabelCost = null;
	public UISprite SpriteCost = null;

	private UIButtonHenchSlot scriptHenchSlot = null;

	private void Start()
	{
		scriptHenchSlot = UIEvolve.Singleton.GetUIButton("button_evolveResultHench").GetComponent<UIButtonHenchSlot>();
	}

	public void SetHench(HenchData data)
	{
		scriptHenchSlot.SetType(UIButtonHenchSlot.Type.IsFilled, data);
	}

	public void SetCost(CoinType type, int amount)
	{
		SpriteCost.enabled = true;

		// Any type other than Basic shows the gem icon.
		if(type == CoinType.Basic)
		{
			SpriteCost.spriteName = "icon_Coin";
		}
		else
		{
			SpriteCost.spriteName = "icon_Gem";
		}

		LabelCost.text = amount.ToString();
	}

	public void ResetInfo()
	{
		scriptHenchSlot.SetType(UIButtonHenchSlot.Type.IsEmpty);
		LabelCost.text = "-";
		SpriteCost.enabled = false;
	}
}
