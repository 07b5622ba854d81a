/// <summary>
/// Collection helpers called as static methods.
/// </summary>
internal static partial class CollectionHelper
{
    public static void AddRange<T>(ICollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }
}
