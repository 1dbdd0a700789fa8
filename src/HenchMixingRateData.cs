/// <summary>
/// The terms of a random mix of two henches of given rarities: its coin cost and how many runes
/// the mixing puzzle must break for an uncommon (first goal) or a rare (second goal) result.
/// </summary>
public class HenchMixingRateData : DataObject
{
	public HenchData.HenchRarity FirstRarity;
	public HenchData.HenchRarity SecondRarity;

	public int CostCoins;
	public int FirstGoalRuneNumber;
	public int SecondGoalRuneNumber;

	public HenchMixingRateData()
	{
		ID = string.Empty;
		FirstRarity = SecondRarity = HenchData.HenchRarity.INVALID;
		CostCoins = FirstGoalRuneNumber = SecondGoalRuneNumber = 0;
	}

	// The two rarities match in either order.
	public bool IsFor(HenchData.HenchRarity first, HenchData.HenchRarity second)
	{
		return (FirstRarity == first && SecondRarity == second) || (FirstRarity == second && SecondRarity == first);
	}
}
