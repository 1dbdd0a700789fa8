using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The stages of the special dungeon, and the one being played. As for encounters, the copy kept on
/// the device holds whether a stage is still new and whether its unlock was played.
/// </summary>
public class SpecialEncounterDataTable : DataTable<string, SpecialEncounterData>, ILoadDataForJson
{
	static SpecialEncounterDataTable mySingleton;

	public SpecialEncounterData SpecialSubzoneToPlay;
	public SpecialEncounterData PreviouslySpecialSubzoneToPlay;
	// The wave being fought, counting from 1.
	public int CurWave = 1;

	public int RewardHenchNum;
	public int RewardFormulaNum;

	// Opened stages whose unlock has not been played yet.
	public List<SpecialEncounterData> SpecialSubzoneInProgressList = new List<SpecialEncounterData>();

	// The stages loaded before ClearToUpdate; a reloaded stage keeps its record and flags.
	Dictionary<string, SpecialEncounterData> myDataBeforeUpdate = new Dictionary<string, SpecialEncounterData>();

	public SpecialEncounterDataTable()
	{
		mySingleton = this;
	}

	public static SpecialEncounterDataTable Singleton
	{
		get { return mySingleton; }
	}

	~SpecialEncounterDataTable()
	{
		Clear();
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}

	public override void Clear()
	{
		SpecialSubzoneInProgressList.Clear();
		myDataBeforeUpdate.Clear();
		base.Clear();
	}

	/// <summary>
	/// Empties the table before the server's full list is loaded again, so stages that have closed
	/// go away.
	/// </summary>
	public void ClearToUpdate()
	{
		myDataBeforeUpdate = new Dictionary<string, SpecialEncounterData>(myDataTable);
		SpecialSubzoneInProgressList.Clear();
		base.Clear();
	}

	#region ILoadDataForJson implementation

	public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
	{
		return MakeKey(jsonData).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string key = MakeKey(jsonData);
		SpecialEncounterData data = Find(key);
		if (data == null && myDataBeforeUpdate.ContainsKey(key))
		{
			data = myDataBeforeUpdate[key];
			myDataBeforeUpdate.Remove(key);
		}

		if (data == null)
		{
			data = new SpecialEncounterData();
			data.ID = key;
			data.Dungeon = (EncounterData.DungeonKind)(int)jsonData["dungeon"];
			data.ZoneID = (int)jsonData["zone"];
			data.StageID = (int)jsonData["stage"];
		}

		data.SetData(jsonData, storedJsonData);
		data.EndTime = SystemConfig.GetCurServerTime() + (long)jsonData["timeLimit"];

		if (data.IsOpened && data.IsNew && !data.PlayUnlockedStage && !SpecialSubzoneInProgressList.Contains(data))
		{
			SpecialSubzoneInProgressList.Add(data);
		}

		Add(key, data);
		SortKeyList();

		return data;
	}

	#endregion

	static string MakeKey(JsonData jsonData)
	{
		return EncounterDataTable.MakeKey((EncounterData.DungeonKind)(int)jsonData["dungeon"], (int)jsonData["zone"], (int)jsonData["stage"]);
	}

	public override List<string> SortKeyList()
	{
		myKeyList.Sort(Comparer);
		return myKeyList;
	}

	static int Comparer(string first, string second)
	{
		return string.Compare(first, second);
	}

	public SpecialEncounterData[] GetSpecialSubZoneData()
	{
		return GetAll().ToArray();
	}

	public SpecialEncounterData[] GetSpecialSubZoneData(int zoneID)
	{
		List<SpecialEncounterData> resultList = new List<SpecialEncounterData>();
		List<SpecialEncounterData> all = GetAll();
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].ZoneID == zoneID)
			{
				resultList.Add(all[i]);
			}
		}
		return resultList.ToArray();
	}

	public SpecialEncounterData GetSpecialSubZoneData(int zoneID, int stageID)
	{
		return Find(EncounterDataTable.MakeKey(EncounterData.DungeonKind.SPECIAL, zoneID, stageID));
	}

	public SpecialEncounterData[] GetOpenedSpecialSubzone()
	{
		List<SpecialEncounterData> all = GetAll();
		return all.FindAll(delegate(SpecialEncounterData data) { return data.IsOpened; }).ToArray();
	}

	// The first stage still new, or null.
	public SpecialEncounterData GetNewSpecialSubzoneData()
	{
		return GetAll().Find(delegate(SpecialEncounterData data) { return data.IsNew; });
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		for (int i = 0; i < myKeyList.Count; i++)
		{
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SPECIAL_SUBZONE), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SPECIAL_SUBZONE));
	}
}
