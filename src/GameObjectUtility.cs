using UnityEngine;

/// <summary>
/// Helpers for GameObject trees.
/// </summary>
public static class GameObjectUtility
{
    /// <summary>
    /// Destroys every child of parent. Each child is taken off parent first, so parent is empty at
    /// once and a grid laid out in the same frame no longer counts them.
    /// </summary>
    public static void SafeRemoveChildren(Transform parent)
    {
        if (parent == null)
        {
            return;
        }

        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }
}
