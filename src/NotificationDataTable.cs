/*
 * Keeps the player's notices keyed by the server's customId. Each notice is built or refreshed
 * from a server row merged with its locally stored copy. The table can be filtered for new notices
 * or for those giving a hench box. The stored copies are saved to PlayerPrefs as one JSON array
 * under the notification parameter name, and DeleteDataLocally removes that entry.
 */
using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's notices, by their custom ID.
/// </summary>
public class NotificationDataTable : DataTable<string, NotificationData>, ILoadDataForJson
{
	static NotificationDataTable mySingleton;

	public NotificationDataTable()
	{
		// Each construction takes over Singleton; the finalizer clears it only while it still
		// points at this table.
		mySingleton = this;
	}

	public static NotificationDataTable Singleton
	{
		get { return mySingleton; }
	}

	~NotificationDataTable()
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
		// A server row names the notice by customId, its stored copy by id.
		return ((string)jsonData["customId"]).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string id = (string)jsonData["customId"];
		NotificationData data = Find(id);
		if (data == null)
		{
			data = new NotificationData();
			data.ID = id;
		}

		data.SetData(jsonData, storedJsonData);

		Add(id, data);
		return data;
	}

	#endregion

	// The notices that give a hench box from the store.
	public List<NotificationData> GetHenchBoxReward()
	{
		return GetAll().FindAll(delegate(NotificationData notification) { return notification.RewardHenchBox != null; });
	}

	// onlyNew leaves out those already seen.
	public List<NotificationData> GetAll(bool onlyNew)
	{
		// With onlyNew false every notice passes the filter; with onlyNew true only notices whose
		// IsNew is set pass.
		return GetAll().FindAll(delegate(NotificationData notification) { return notification.IsNew || !onlyNew; });
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		for (int i = 0; i < myKeyList.Count; i++)
		{
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_NOTIFICATION), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_NOTIFICATION));
	}
}
