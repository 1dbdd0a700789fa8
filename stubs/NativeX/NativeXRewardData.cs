// Stand-in for the NativeX SDK's NativeXRewardData, written from the game's calls: the rewards of
// one transfer, walked with foreach.
using System.Collections;
using System.Collections.Generic;

public class NativeXRewardData : IEnumerable<NativeXReward>
{
    private readonly List<NativeXReward> myRewards = new List<NativeXReward>();

    public NativeXRewardData(IEnumerable<NativeXReward> rewards)
    {
        myRewards.AddRange(rewards);
    }

    public IEnumerator<NativeXReward> GetEnumerator()
    {
        return myRewards.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
