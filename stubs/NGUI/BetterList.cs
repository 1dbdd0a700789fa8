// Stand-in for NGUI's BetterList<T>, written from the game's calls: a list read through size and an indexer.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    private readonly List<T> mItems = new List<T>();

    // Number of items held.
    public int size
    {
        get { return mItems.Count; }
    }

    public T this[int i]
    {
        get { return mItems[i]; }
        set { mItems[i] = value; }
    }

    public void Add(T item)
    {
        mItems.Add(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return mItems.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return mItems.GetEnumerator();
    }
}
