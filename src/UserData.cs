/*
 * Holds one player's profile and state: level and experience, currencies, stamina and PVP stamina,
 * PVP standing, booster flags, and several friend and guild ID lists. Each membership check scans
 * one of those arrays for an exact match and treats a null or empty array as no match. Setting
 * TeamID also updates HenchTeamDataTable's current team.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using JaltaTo;

public class UserData : DataObject
{
	public delegate void UpdateUserDataDelegate(UserData data);
	public UpdateUserDataDelegate OnUpateUserData;
	public ServicePlatform ServicePlatformKind;
	public string ServicePlatformID;

	public string Name;
	public int Level;
	private int myExperience;
	public int EndExperienceStartFromZero;
	public int ExperienceStartFromZero;
	private string myTeamID;
	public int Stamina;
	public int MaxStamina;
	public int HenchSlotCapacity;
	public int Gems;
	public int Coins;
	public int SocialPoints;
	public int DailyBonusPoints;
	public bool GotBonusReward1;
	public bool GotBonusReward2;
	public int PVPStamina;
	public int MaxPVPStamina;
	public int PVPRanking;
	public int PVPLevel;
	public int ChallengePoint;
	public int WeeklyChallengePoint;
	public int EndChallengePointStartFromZero;
	public int ChallengePointStartFromZero;
	public string PVPTitle;
	public int PowerRate;
	public long LeftTimeForThisWeekLeague;

	public string[] FriendIDList;
	public string[] ServicePlatformFriendID;
	public string[] FavoriteFriendIDList;
	public string[] OkToRentFriendIDList;
	public string[] OkToStaminaFriendIDList;
	public string[] OkToStaminaGuildMemberList;
	public int IngameFriendNumber;
	public int InvitableFriendNumber;

	public int LoginDay;

	public string ProfileImageURL;

	public Dictionary<AidData.AidFor, BombData> AidData;

	public string Guild;

	public bool IsPurchasedInAppItems;

	public bool OkToSocialReward;

	// for booster
	public bool isBoosterReward;
	public bool isBoughtPack1;
	public int boosterTimes;
	public int remainBoosterDay;

	/// <summary>
	/// Every friend-related array starts null rather than empty, which the lookup methods and
	/// NumberOfInGameFriend answer with false or 0; AidData starts as an empty dictionary.
	/// </summary>
	public UserData ()
	{
		OnUpateUserData = null;
		ServicePlatformKind = ServicePlatform.NONE;
		ID = ServicePlatformID = Name = string.Empty;
		Level = myExperience = EndExperienceStartFromZero = ExperienceStartFromZero = 0;
		myTeamID = string.Empty;
		HenchSlotCapacity = MaxStamina = Stamina = 0;
		Gems = Coins = SocialPoints = DailyBonusPoints = 0;
		GotBonusReward1 = GotBonusReward2 = false;
		PVPStamina = MaxPVPStamina = PVPRanking = PVPLevel = ChallengePoint = WeeklyChallengePoint = EndChallengePointStartFromZero = ChallengePointStartFromZero = PowerRate = 0;
		PVPTitle = string.Empty;
		LeftTimeForThisWeekLeague = 0;
		FriendIDList = ServicePlatformFriendID = FavoriteFriendIDList = OkToRentFriendIDList = OkToStaminaFriendIDList = OkToStaminaGuildMemberList = null;
		InvitableFriendNumber = 0;
		Guild = string.Empty;
		LoginDay = 0;
		AidData = new Dictionary<AidData.AidFor, BombData>();
		ProfileImageURL = string.Empty;
		IsPurchasedInAppItems = false;
		
		OkToSocialReward = false;

		isBoosterReward = false;
		isBoughtPack1 = false;
		boosterTimes = 0;
		remainBoosterDay = 0;
	}

	public int Experience
	{
		get
		{
			return myExperience;
		}
		set
		{
			myExperience = value;
		}
	}

	/// <summary>
	/// When the team table exists and holds any teams, the setter makes the team found for value
	/// the current team and marks it in use, then stores the ID; otherwise only the ID is stored.
	/// </summary>
	public string TeamID
	{
		get
		{
			return myTeamID;
		}

		set
		{
			if (HenchTeamDataTable.Singleton != null && HenchTeamDataTable.Singleton.GetAll().Count > 0)
			{
				HenchTeamDataTable.Singleton.CurTeamData = HenchTeamDataTable.Singleton.Find(value);
				HenchTeamDataTable.Singleton.CurTeamData.IsInUse = true;
			}
			myTeamID = value;
		}
	}

	/// <summary>
	/// True once LoginDay is above zero.
	/// </summary>
	public bool ReadyToGetDailyReward
	{
		get { return (LoginDay > 0); }
	}

	/// <summary>
	/// Compares against each platform friend ID with case-sensitive, exact equality; false for a
	/// null or empty list.
	/// </summary>
	public bool IsServicePlatformFriend (string servicePlatformID)
	{
		if (ServicePlatformFriendID == null || ServicePlatformFriendID.Length == 0)
		{
			return false;
		}

		for (int i = 0; i < ServicePlatformFriendID.Length; ++i)
		{
			if (ServicePlatformFriendID[i].Equals(servicePlatformID))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts friends not on the service platform by subtracting the platform friend count: 12
	/// friend IDs and 5 platform IDs give 7. Returns 0 when FriendIDList is null or empty.
	/// </summary>
	public int NumberOfInGameFriend
	{
		get {

			if (FriendIDList == null || FriendIDList.Length == 0)
			{
				return 0;
			}

			return (FriendIDList.Length - ((ServicePlatformFriendID != null) ? ServicePlatformFriendID.Length : 0));
		}
	}

	/// <summary>
	/// Exact, case-sensitive match against FriendIDList; false when the list is null or empty.
	/// </summary>
	public bool IsInFriendList (string friendID)
	{
		if (FriendIDList == null || FriendIDList.Length == 0)
		{
			return false;
		}

		for (int i = 0; i < FriendIDList.Length; ++i)
		{
			if (FriendIDList[i].Equals(friendID))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same linear, exact-match scan as IsInFriendList, over OkToRentFriendIDList.
	/// </summary>
	public bool IsOkToRentFriend (string friendID)
	{
		if (OkToRentFriendIDList == null || OkToRentFriendIDList.Length == 0)
		{
			return false;
		}

		for (int i = 0; i < OkToRentFriendIDList.Length; ++i)
		{
			if (OkToRentFriendIDList[i].Equals(friendID))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same scan over OkToStaminaFriendIDList.
	/// </summary>
	public bool IsOkToGiveStaminaFriend (string friendID)
	{
		if (OkToStaminaFriendIDList == null || OkToStaminaFriendIDList.Length == 0)
		{
			return false;
		}

		for (int i = 0; i < OkToStaminaFriendIDList.Length; ++i)
		{
			if (OkToStaminaFriendIDList[i].Equals(friendID))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same scan over OkToStaminaGuildMemberList, matched against a guild member's user ID.
	/// </summary>
	public bool IsOkToGiveStaminaGuildMember (string guildMemberUserID)
	{
		if (OkToStaminaGuildMemberList == null || OkToStaminaGuildMemberList.Length == 0)
		{
			return false;
		}
		
		for (int i = 0; i < OkToStaminaGuildMemberList.Length; ++i)
		{
			if (OkToStaminaGuildMemberList[i].Equals(guildMemberUserID))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Same scan over FavoriteFriendIDList.
	/// </summary>
	public bool IsFriendFavorite(string friendID)
	{
		if (FavoriteFriendIDList == null || FavoriteFriendIDList.Length == 0)
		{
			return false;
		}

		for (int i = 0; i < FavoriteFriendIDList.Length; ++i)
		{
			if (FavoriteFriendIDList[i].Equals(friendID))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The platform ID is printed only when a platform is set, and Gems and Coins appear under the
	/// labels Premium Coins and Basic Coins.
	/// </summary>
	public override string ToString ()
	{       
		string str = this.GetType () + "////////////";
		str += "\nID:" + ID + " Name:" + Name + " SNKind:" + ServicePlatformKind.ToString () + ((ServicePlatformKind != ServicePlatform.NONE) ? " SNID:" + ServicePlatformID : string.Empty);
		str += "\nLevel:" + Level + " Exp:" + myExperience + " ExpSartFromZero:" + ExperienceStartFromZero + " EndExpStartFromZero:" + EndExperienceStartFromZero;
		str += "\nStamina:" + Stamina + " Premium Coins:" + Gems + " Basic Coins:" + Coins + " SocialPoints:" + SocialPoints + " MaxStamina:" + MaxStamina + " BonusPoints: " + DailyBonusPoints + " HenchSlotCapacity:" + HenchSlotCapacity;
		str += "\nPVPStamina:" + PVPStamina + " PVPRanking:" + PVPRanking + " PVPLevel:" + PVPLevel + " CP:" + ChallengePoint + " WeeklyCP:" + WeeklyChallengePoint + " PVPTitle:" + PVPTitle;
		str += "\nTeamID:" + myTeamID + " InvitableFriendNum:" + InvitableFriendNumber + " FriendNum:" + ((FriendIDList != null) ? FriendIDList.Length : 0) + " Guild:" + Guild + " LoginDay: " + LoginDay + " OkToSocialReward: " + OkToSocialReward;
		return str;
	}
}
