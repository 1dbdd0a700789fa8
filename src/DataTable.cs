/*
 * Keeps records in a dictionary for lookup and a key list for order. Add appends a key only the
 * first time and replaces the record after that. Remove drops the key from both, and GetAll walks
 * the list.
 */
using System.Collections.Generic;

/// <summary>
/// The base of every data table: the records by key, and the keys in the order SortKeyList leaves them.
/// </summary>
public class DataTable<TKey, TValue> where TValue : DataObject
{
    protected Dictionary<TKey, TValue> myDataTable = new Dictionary<TKey, TValue>();
    protected List<TKey> myKeyList = new List<TKey>();

    public virtual void Add(TKey key, TValue data)
    {
        if (!myDataTable.ContainsKey(key))
        {
            myKeyList.Add(key);
        }
        myDataTable[key] = data;
    }

    public virtual TValue Find(TKey key)
    {
        TValue data = null;
        if (key != null)
        {
            // A missing key leaves data null, so Find returns null instead of throwing.
            myDataTable.TryGetValue(key, out data);
        }
        return data;
    }

    public virtual TValue Remove(TKey key)
    {
        TValue data = Find(key);
        if (data != null)
        {
            myDataTable.Remove(key);
            myKeyList.Remove(key);
        }
        return data;
    }

    public virtual void Clear()
    {
        myDataTable.Clear();
        myKeyList.Clear();
    }

    // In key order.
    public List<TValue> GetAll()
    {
        List<TValue> list = new List<TValue>();
        for (int i = 0; i < myKeyList.Count; i++)
        {
            list.Add(myDataTable[myKeyList[i]]);
        }
        return list;
    }

    public List<TKey> GetAllKeys()
    {
        // The table's own list, so a caller that changes it changes the table's order.
        return myKeyList;
    }

    public virtual List<TKey> SortKeyList()
    {
        // Leaves insertion order; subclasses override it to sort.
        return myKeyList;
    }
}
