/*
 * Two enums tagging a reward source and a sign-in platform, each defaulting to NONE.
 */
namespace JaltaTo
{
    public enum SocialRewardKind
    {
        NONE = 0,
        RewardCoin_Facebook_Post = 1,
        NativeX_Reward = 2
    }
    
    public enum ServicePlatform
    {
        NONE = 0,
        FACEBOOK = 1,
        GOOGLE = 2,
    }
}
