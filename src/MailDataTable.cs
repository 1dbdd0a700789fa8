/*
 * Holds the player's mail, built from server rows and merged with each mail's read flag kept in
 * PlayerPrefs. LoadData refills a mail already held under the same customId, and otherwise makes a
 * new one. StoreDataLocally writes the id and isNew of every mail, in key order, under the
 * DATA_MAIL setting, and IsForSameData matches those rows back by customId.
 */
using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's mail, by its custom ID.
/// </summary>
public class MailDataTable : DataTable<string, MailData>, ILoadDataForJson
{
	static MailDataTable mySingleton;

	public MailDataTable()
	{
		mySingleton = this;
	}

	public static MailDataTable Singleton
	{
		// Null until a table is constructed; unlike LevelDataTable, no empty table is made on
		// first use.
		get { return mySingleton; }
	}

	~MailDataTable()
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
		// The stored id is the mail's ID, which LoadData sets from customId, so a saved row pairs
		// with the server row it came from.
		return ((string)jsonData["customId"]).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string id = (string)jsonData["customId"];
		MailData data = Find(id);
		if (data == null)
		{
			data = new MailData();
			data.ID = id;
		}

		data.SetData(jsonData, storedJsonData);

		Add(id, data);
		return data;
	}

	#endregion

	// The friend and guild requests; onlyNew leaves out those already read.
	public List<MailData> GetInvitationMailList(bool onlyNew)
	{
		return GetAll().FindAll(delegate(MailData mail)
		{
			return (mail.Type == MailData.MailType.REQUEST_FRIEND || mail.Type == MailData.MailType.REQUEST_GUILD) && (mail.IsNew || !onlyNew);
		});
	}

	public List<MailData> GetMailListWithType(MailData.MailType type)
	{
		return GetAll().FindAll(delegate(MailData mail) { return mail.Type == type; });
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		for (int i = 0; i < myKeyList.Count; i++)
		{
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		// Only id and isNew are saved; every other field is read again from the server rows.
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_MAIL), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_MAIL));
	}
}
