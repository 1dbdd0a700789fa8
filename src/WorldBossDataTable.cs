/*
 * Holds the world bosses by their custom ID and rereads a known boss in place, so SetData can tell
 * a first sighting from a later load. StoreDataLocally saves each boss's isNew flag to
 * PlayerPrefs.
 */
using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The world bosses the player has been invited to, and the one being fought.
/// </summary>
public class WorldBossDataTable : DataTable<string, WorldBossData>, ILoadDataForJson
{
	static WorldBossDataTable mySingleton;

	public WorldBossData WorldBossToPlay;

	public WorldBossDataTable()
	{
		mySingleton = this;
	}

	public static WorldBossDataTable Singleton
	{
		get { return mySingleton; }
	}

	~WorldBossDataTable()
	{
		Clear();
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}

	#region ILoadDataForJson implementation

	public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
	{
		// Pairs a server row with the stored copy that ToStoredData wrote, whose id is the boss's
		// custom ID.
		return ((string)jsonData["customId"]).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string id = (string)jsonData["customId"];
		WorldBossData data = Find(id);
		// A boss this table has not loaded before, and that has no stored copy, comes out as new.
		bool isLoadedBefore = data != null;
		if (data == null)
		{
			data = new WorldBossData();
			data.ID = id;
		}

		data.SetData(jsonData, storedJsonData, isLoadedBefore);

		Add(id, data);
		return data;
	}

	#endregion

	// The bosses still shown: opened, and not yet rewarded.
	public WorldBossData[] GetOpenedWorldBossData()
	{
		List<WorldBossData> all = GetAll();
		return all.FindAll(delegate(WorldBossData data) { return data.IsOpened && !data.GetReward; }).ToArray();
	}

	// onlyNew leaves out those already seen.
	public List<WorldBossData> GetAll(bool onlyNew)
	{
		// With onlyNew false, every boss passes.
		return GetAll().FindAll(delegate(WorldBossData data) { return data.IsNew || !onlyNew; });
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		// Saved in key order as an array of id and isNew pairs, one per boss.
		for (int i = 0; i < myKeyList.Count; i++)
		{
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_WORLDBOSS), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_WORLDBOSS));
	}
}
