using System.Collections.Generic;

namespace Coma.Game.NodeTree.Behaviour
{

/// <summary>
/// リスト拡張
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Adds the item unless it is null or a destroyed object.
    /// </summary>
    public static void AddSafety<T>(this List<T> list, T item) where T : class
    {
        if (item != null && !item.Equals(null)) list.Add(item);
    }
}

}
