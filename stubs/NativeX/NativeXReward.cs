// Stand-in for the NativeX SDK's NativeXReward, written from the game's calls: one reward and
// its amount.
public class NativeXReward
{
    public double Amount;

    public NativeXReward(double amount)
    {
        Amount = amount;
    }
}
