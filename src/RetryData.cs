/// <summary>
/// The price of playing a puzzle again after losing it; the retry kind's name is the key.
/// </summary>
public class RetryData : DataObject
{
	public enum RetryKind
	{
		RETRY_BATTLE,
		RETRY_EVOLVE,
		RETRY_MIX,
	}

	public int CostCoin;
	public int CostGem;
	// Extra turns the retry gives; the server's reply decides the value actually granted.
	public int Value;

	public RetryData()
	{
		ID = string.Empty;
		CostCoin = CostGem = Value = 0;
	}
}
