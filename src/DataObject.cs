/// <summary>
/// The base of every record a data table holds; ID is the key it is stored under.
/// </summary>
public class DataObject
{
    public string ID;
}
