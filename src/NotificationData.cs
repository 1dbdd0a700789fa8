using LitJson;
using UnityEngine;

/// <summary>
/// A notice from the game: an announcement or promotion shown on entering, or a notice in the mail
/// box that may carry a reward.
/// </summary>
public class NotificationData : DataObject
{
	public enum NotificationType
	{
		None,
		Announcement,
		Promotion,
		REWARD,
		DAILYREWARD,
		GIFT,
		REQUESTCONFIRM,
		INCIDENTAL,
		MULTIPLE_IAP_EVENT,
		DISCRETE_IAP_EVENT,
		WEBENTRY,
		REQUIRESIAP,
	}

	const long SECONDS_OF_DAY = 86400;

	public NotificationType Type;
	// The text, or the address of the image shown instead when HasImageInsteadOfDescription.
	public string DescriptionID;
	public bool HasImageInsteadOfDescription;
	public Texture DownloadedTexture;
	public bool IsNew;

	// When the offer ends, in server time (seconds).
	public long Period;
	public StoreData.ProductType ProductType;

	public int RewardCoin;
	public int RewardGem;
	// A store item ID, "0" or empty for none.
	public string RewardHenchBoxID;
	public string RewardKind;

	// The server day NotShowToday was set on, -1 when it is not set.
	long myNotShowDay;

	public NotificationData()
	{
		Type = NotificationType.None;
		DescriptionID = RewardHenchBoxID = RewardKind = string.Empty;
		HasImageInsteadOfDescription = false;
		DownloadedTexture = null;
		IsNew = true;
		Period = 0;
		RewardCoin = RewardGem = 0;
		myNotShowDay = -1;
	}

	static long Today
	{
		get { return SystemConfig.GetCurServerTime() / SECONDS_OF_DAY; }
	}

	/// <summary>
	/// An announcement is then not shown again; a promotion only for the rest of the day.
	/// </summary>
	public bool NotShowToday
	{
		get { return myNotShowDay >= 0 && (Type != NotificationType.Promotion || myNotShowDay == Today); }
		set { myNotShowDay = value ? Today : -1; }
	}

	public StoreData RewardHenchBox
	{
		get
		{
			if (string.IsNullOrEmpty(RewardHenchBoxID) || RewardHenchBoxID.Equals("0"))
			{
				return null;
			}
			return StoreDataTable.Singleton.Find(RewardHenchBoxID);
		}
	}

	/// <summary>
	/// Reads a row the server sends; whether it has been read, and NotShowToday, are kept on the
	/// device.
	/// </summary>
	public void SetData(JsonData jsonData, JsonData storedJsonData)
	{
		Type = (NotificationType)System.Enum.Parse(typeof(NotificationType), (string)jsonData["notificationType"]);
		DescriptionID = (string)jsonData["description"];
		HasImageInsteadOfDescription = (bool)jsonData["hasImage"];
		Period = (long)jsonData["period"];
		ProductType = (StoreData.ProductType)System.Enum.Parse(typeof(StoreData.ProductType), (string)jsonData["productType"]);
		RewardCoin = (int)jsonData["rewardCoin"];
		RewardGem = (int)jsonData["rewardGem"];
		RewardHenchBoxID = (string)jsonData["rewardHenchBox"];
		RewardKind = (string)jsonData["rewardKind"];

		if (storedJsonData != null)
		{
			IsNew = (bool)storedJsonData["isNew"];
			myNotShowDay = (long)storedJsonData["notShowDay"];
		}
	}

	public JsonData ToStoredData()
	{
		JsonData stored = new JsonData();
		stored["id"] = ID;
		stored["isNew"] = IsNew;
		stored["notShowDay"] = myNotShowDay;
		return stored;
	}
}
