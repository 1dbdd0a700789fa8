/*
 * Holds one daily mission: a counter toward MaxCountCondition for one CountCondKind, optional
 * monster race and rarity filters, rewards and goal bonuses. It also holds cleared and rewarded
 * flags whose setters report changes to DailyMissionDataTable.Singleton.OnUpdateData.
 */
using UnityEngine;

public class DailyMissionData : DataObject
{
	//Pop UI 스프라이트 이미지
	public string TargetIcon;
	
	public enum CountCondKind
	{
		NONE, //미션이 없음
		
		FUSE_DONE,
		EVOLVE_DONE,
		RANDMIX_DONE,
		FORMMIX_DONE,
		GATHER_HENCH,
		PVP_WIN,
		INVITE_USER,
		WORLDBOSS_PLAY,
		SENDSTAMINA, //보유 스테미나 보내기
		BUY_BRONZE,
		BUY_SILVER,
		BUY_GOLD,
		SELL_MONSTER,
		TEAMLEADER_CHANGE, //리더 변경 횟수
		PLAY_DRAGONZONE,
		PLAY_DEVILZONE,
		PLAY_NATUREZONE,
		PLAY_ELEMENTALZONE,
		PLAY_MACHINE,
		PLAY_AQUAZONE,
		PLAY_SPECIALZONE,
	}
	public DailyMissionData.CountCondKind CountConditionKind;
	
	//진행 중인 수치 ex)몬스터 3마리 중 현재 수치 2마리
	public int MaxCountCondition;
	public int CountCondition;
	
	//countCondKind가 GATHER_HENCH계열이면
	//ex) 페어리 x마리 모으기, lv3이상 몬스터
	public HenchData.HenchRace HenchKind;
	public HenchData.HenchRarity HenchRarity;
	
	
	//클리어 조건을 달성했는지?
	private bool myIsCleared;
	public bool IsCleared
	{
		get
		{
			return myIsCleared;
		}
		set
		{
			// Only a false-to-true change fires OnUpdateData, and only when the singleton and its
			// handler exist; clearing the flag or setting true again stays silent.
			if( !myIsCleared && value )
			{
				myIsCleared = value;
				if(DailyMissionDataTable.Singleton != null && DailyMissionDataTable.Singleton.OnUpdateData != null)
				{
					DailyMissionDataTable.Singleton.OnUpdateData(this);
				}
			}
			else
			{
				myIsCleared = value;
			}
		}
	}

	//보상을 받았는지? , 확인용
	private bool myGetReward;
	public bool GetReward
	{
		get
		{
			return myGetReward;
		}
		set
		{
			// Same rule as IsCleared: the callback runs only on a false-to-true change of the
			// reward flag.
			if( !myGetReward && value )	
			{
				myGetReward = value;
				if(DailyMissionDataTable.Singleton != null && DailyMissionDataTable.Singleton.OnUpdateData != null)
				{
					DailyMissionDataTable.Singleton.OnUpdateData(this);
				}
			}
			else
			{
				myGetReward = value;
			}
		}
	}
	
	public string DescriptionID;
	
	//체크박스 Clear+Gift 누를 때 얻을 보상
	public int RewardCoins;
	public int RewardGems;
	public int RewardBonusPoints;
	
	//Goal
	public int Goal1BonusPoints;
	public int Goal1RewardGems;
	public int Goal2BonusPoints;
	public int Goal2RewardGems;
	
	public long TimeLimit;
	
	public DailyMissionData()
	{
		TargetIcon = string.Empty;
		CountConditionKind = DailyMissionData.CountCondKind.NONE;
		CountCondition = MaxCountCondition = 0;
		HenchKind = HenchData.HenchRace.INVALID;
		HenchRarity = HenchData.HenchRarity.INVALID;
		// Assigning GetReward false here goes through the setter but cannot fire the callback,
		// since only a true value does.
		myIsCleared = GetReward = false;
		
		DescriptionID = string.Empty;
		RewardCoins = RewardGems = RewardBonusPoints = 0;
		Goal1BonusPoints = Goal2BonusPoints = Goal1RewardGems = Goal2RewardGems = 0;
		
		TimeLimit = 0;
	}
	

	public string ValidDateString
	{
		get
		{
			// Takes the first six characters of ID, so an ID shorter than six characters throws
			// ArgumentOutOfRangeException.
			return ID.Substring(0, 6);
		}
	}
	
	public override string ToString ()
	{
		string result = GetType() + "////////////";

		result = "\nID:" + ID + " TargetIcon:" + TargetIcon + "\nCountCondKind:" + CountConditionKind.ToString()+ " CountCond:"
			 + CountCondition + "\nDescID:" + DescriptionID + " IsCleared:" + myIsCleared + " GetReward:" + GetReward
			+ "\nRewardBonusPoints:"+RewardBonusPoints +" RewardCoins:" + RewardCoins + " RewardGems:" + RewardGems
			+ "\nGoal1BonusPoints: "+Goal1BonusPoints+" Goal1RewardGems: "+Goal1RewardGems+" Goal2BonusPoints: "
			+Goal2BonusPoints+" Goal2RewardGems: "+Goal2RewardGems;
		return result;
	}
}
