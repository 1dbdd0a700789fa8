using LitJson;

namespace JaltaTo
{
    /// <summary>
    /// A table that loads its records from the rows the server sends.
    /// </summary>
    public interface ILoadDataForJson
    {
        // Whether a row stored on the device is the same record as a row from the server.
        bool IsForSameData(JsonData jsonData, JsonData storedJsonData);

        DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null);
    }
}
