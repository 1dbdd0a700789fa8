using System;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;

/// <summary>
/// Moves the daily missions on: tells the server what the player has done that a mission counts.
/// </summary>
public class DailyMissionManager : NetworkCaller
{
	static DailyMissionManager mySingleton = new DailyMissionManager();

	/// <summary>
	/// Sends CHECK_DAILYMISSION for every mission of the kind not cleared yet. param is what was
	/// done: each element of an array counts, a bool counts when true, anything else once. Gathered
	/// henchs count only when of the mission's race and of its rarity or higher. The reply goes to
	/// caller, or here.
	/// </summary>
	public static void CheckDailyMissions(DailyMissionData.CountCondKind kind, object param, NetworkCaller caller = null)
	{
		if (kind == DailyMissionData.CountCondKind.NONE || DailyMissionDataTable.Singleton == null)
		{
			return;
		}

		List<DailyMissionData> missions = DailyMissionDataTable.Singleton.GetAll();
		for (int i = 0; i < missions.Count; i++)
		{
			DailyMissionData mission = missions[i];
			if (mission.CountConditionKind != kind || mission.IsCleared || mission.CountCondition <= 0)
			{
				continue;
			}

			int count = CountFor(mission, param);
			if (count <= 0)
			{
				continue;
			}
			ClientNetwork.CHECK_DAILYMISSION(caller != null ? caller : mySingleton, mission, Math.Min(count, mission.CountCondition));
		}
	}

	static int CountFor(DailyMissionData mission, object param)
	{
		if (param is bool)
		{
			return (bool)param ? 1 : 0;
		}

		if (mission.CountConditionKind == DailyMissionData.CountCondKind.GATHER_HENCH && param is HenchUserData[])
		{
			int count = 0;
			HenchUserData[] henchs = (HenchUserData[])param;
			for (int i = 0; i < henchs.Length; i++)
			{
				if (mission.HenchKind != HenchData.HenchRace.INVALID && mission.HenchKind != HenchData.HenchRace.ALL && henchs[i].Race != mission.HenchKind)
				{
					continue;
				}
				if (henchs[i].Rarity < mission.HenchRarity)
				{
					continue;
				}
				count++;
			}
			return count;
		}

		if (param is ICollection)
		{
			return ((ICollection)param).Count;
		}
		return 1;
	}

	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		// A cleared mission has already told DailyMissionDataTable.OnUpdateData itself.
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		ZENTATROLogger.Log("Failed to check daily mission: " + resultCode, ZENTATROLogger.LEVEL.WARNING);
	}
}
