using JaltaTo;

/// <summary>
/// Another player as the game shows him: a friend, a random user who lends a hench, a PVP
/// opponent or a world ranker. ID and UserID are both his user id.
/// </summary>
public class FriendData : DataObject
{
	public enum FriendKind
	{
		NORMAL,
		Random,
		OPPONENT,
		WORLDRANKING,
		RANKED,
		MAXRANK,
		SPECIAL,
	}

	// Sent to the server as its int value.
	public enum FriendRequestType
	{
		GIVE_STAMINA,
	}

	public FriendKind Kind;

	public string UserID;
	public string Name;
	public int Level;
	public string Guild;
	public string ProfileImageURL;
	// Server time of his last play, in the units of SystemConfig.GetCurServerTime.
	public long LastPlayedTime;

	public ServicePlatform ServicePlatformKind;
	public string ServicePlatformID;

	public bool IsFavorite;
	public bool IsOkToRent;
	public bool IsOkToGiveStamina;

	public int PVPLevel;
	public int PVPRanking;
	public string PVPTitle;
	public int PowerRate;
	public int ChallengePoint;
	public int WeeklyChallengePoint;

	// What beating him as a PVP opponent gives.
	public int RewardCoin;
	public int RewardChallengePoint;

	// His henches, leader first; HenchTeam holds the same henches as a team.
	public HenchUserData[] HenchList;
	public HenchTeamData HenchTeam;

	public FriendData()
	{
		Kind = FriendKind.NORMAL;
		ID = UserID = Name = Guild = ProfileImageURL = string.Empty;
		Level = 0;
		LastPlayedTime = 0;
		ServicePlatformKind = ServicePlatform.NONE;
		ServicePlatformID = string.Empty;
		IsFavorite = IsOkToRent = IsOkToGiveStamina = false;
		PVPLevel = PVPRanking = PowerRate = ChallengePoint = WeeklyChallengePoint = 0;
		PVPTitle = string.Empty;
		RewardCoin = RewardChallengePoint = 0;
		HenchList = new HenchUserData[0];
		HenchTeam = new HenchTeamData();
	}
}
