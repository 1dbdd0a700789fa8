using LitJson;

/// <summary>
/// A mail from another player: a friend or guild request, or stamina sent as a gift.
/// </summary>
public class MailData : DataObject
{
	public enum MailType
	{
		REQUEST_FRIEND,
		REQUEST_GUILD,
		ReceivedStamina,
	}

	public MailType Type;
	public string FriendID;
	public string FriendName;
	public int FriendLevel;
	public string InvitedGuild;
	public bool IsNew;

	public MailData()
	{
		Type = MailType.REQUEST_FRIEND;
		FriendID = FriendName = InvitedGuild = string.Empty;
		FriendLevel = 0;
		IsNew = true;
	}

	/// <summary>
	/// Reads a row the server sends; whether it has been read is kept on the device.
	/// </summary>
	public void SetData(JsonData jsonData, JsonData storedJsonData)
	{
		Type = (MailType)System.Enum.Parse(typeof(MailType), (string)jsonData["mailType"]);
		FriendID = (string)jsonData["friendId"];
		FriendName = (string)jsonData["friendName"];
		FriendLevel = (int)jsonData["friendLevel"];
		InvitedGuild = (string)jsonData["invitedGuild"];

		if (storedJsonData != null)
		{
			IsNew = (bool)storedJsonData["isNew"];
		}
	}

	public JsonData ToStoredData()
	{
		JsonData stored = new JsonData();
		stored["id"] = ID;
		stored["isNew"] = IsNew;
		return stored;
	}
}
