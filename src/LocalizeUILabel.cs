using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's strings by key, in tables by name (MESSAGEBOX, UI_LABEL, SKILL_NAME...), for the
/// current language. A table is the text resource Languages/&lt;language&gt;/&lt;table&gt;, one JSON
/// object of key and text, read on first use. A key that no table holds comes back as itself.
/// </summary>
public static class LocalizeUILabel
{
    public const string DEFAULT_TABLE = "MESSAGEBOX";

    // The tables read so far, by "<language>/<table>".
    private static Dictionary<string, Dictionary<string, string>> myTables = new Dictionary<string, Dictionary<string, string>>();

    public static string Get(string key, string tableName = DEFAULT_TABLE)
    {
        string text;
        if (key != null && GetTable(tableName).TryGetValue(key, out text))
        {
            return text;
        }

        return key;
    }

    public static string Get(string key, STRING_TABLE table)
    {
        return Get(key, table.ToString());
    }

    private static Dictionary<string, string> GetTable(string tableName)
    {
        string path = "Languages/" + Language.CurrentLanguage().ToString() + "/" + tableName;
        Dictionary<string, string> table;
        if (myTables.TryGetValue(path, out table))
        {
            return table;
        }

        table = new Dictionary<string, string>();
        TextAsset tableText = Resources.Load(path) as TextAsset;
        if (tableText != null)
        {
            JsonData rows = JsonMapper.ToObject(tableText.text);
            foreach (string key in rows.Keys)
            {
                table[key] = rows[key].ToString();
            }
        }
        myTables[path] = table;
        return table;
    }
}
