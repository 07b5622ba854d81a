/*
 * Extension methods that insert, find, replace and reorder items in any IList<T>, by position or
 * by predicate. When no match is found, the InsertAfter overloads put the item at the front and
 * the InsertBefore overloads put it at the back. Update replaces only the first match, UpdateAll
 * replaces every match, and one List<T> overload moves the first match to a given index.
 */
namespace Bee.Core.Utils;

internal static partial class Extensions
{
    /// <summary>
    /// The index goes up after each insert, so the source keeps its order: inserting [a,b] at 1
    /// into [x,y] gives [x,a,b,y].
    /// </summary>
    public static void Insert<T>(this IList<T> list, int index, IEnumerable<T> source) { foreach (var item in source) list.Insert(index++, item); }
    public static int FindIndex<T>(this IList<T> list, Predicate<T> match) { for (var index = 0; index < list.Count; index++) if (match(list[index])) return index; return -1; }
    public static void Insert<T>(this IList<T> list, T item) => list.Insert(0, item);
    public static void Add<T>(this IList<T> list, T item) => list.Insert(list.Count, item);
    /// <summary>
    /// When there is no match, this falls back to the one-item Insert overload, which puts the item
    /// at index 0.
    /// </summary>
    public static void InsertAfter<T>(this IList<T> self, T findItem, T insertItem) { var index = self.IndexOf(findItem); if (index >= 0) self.Insert(index + 1, insertItem); else Insert(self, insertItem); }
    public static void InsertAfter<T>(this IList<T> self, Predicate<T> match, T item) { var index = self.FindIndex(match); if (index >= 0) self.Insert(index + 1, item); else Insert(self, item); }
    /// <summary>
    /// When there is no match, the item is added at index Count, so it ends up last.
    /// </summary>
    public static void InsertBefore<T>(this IList<T> self, T findItem, T insertItem) { var index = self.IndexOf(findItem); if (index >= 0) self.Insert(index, insertItem); else Add(self, insertItem); }
    public static void InsertBefore<T>(this IList<T> self, Predicate<T> match, T item) { var index = self.FindIndex(match); if (index >= 0) self.Insert(index, item); else Add(self, item); }
    public static void UpdateAll<T>(this IList<T> source, Predicate<T> condition, T target) { for (var index = 0; index < source.Count; ++index) if (condition(source[index])) source[index] = target; }
    public static void UpdateAll<T>(this IList<T> source, Predicate<T> condition, Func<T, T> update) { for (var index = 0; index < source.Count; ++index) if (condition(source[index])) source[index] = update(source[index]); }
    public static void Update<T>(this IList<T> source, Predicate<T> condition, T target) { for (var index = 0; index < source.Count; ++index) if (condition(source[index])) { source[index] = target; return; } }
    public static void Update<T>(this IList<T> source, Predicate<T> condition, Func<T, T> update) { for (var index = 0; index < source.Count; ++index) if (condition(source[index])) { source[index] = update(source[index]); return; } }
    /// <summary>
    /// This moves the first match instead of replacing it. It is removed first and then inserted at
    /// targetIndex, so it ends up at targetIndex in the final list: moving index 0 to 2 in [a,b,c]
    /// gives [b,c,a].
    /// </summary>
    public static void Update<T>(this List<T> target, Predicate<T> condition, int targetIndex) { if (!global::eval.ComparableExtensions.IsBetween(targetIndex, 0, target.Count - 1)) throw new IndexOutOfRangeException("targetIndex should be between 0 and " + (target.Count - 1).ToString()); var index = target.FindIndex(0, condition); if (index < 0 || index == targetIndex) return; var item = target[index]; target.RemoveAt(index); target.Insert(targetIndex, item); }
    public static void Update<T>(this IList<T> source, T item, T target) => source.Update(o => EqualityComparer<T>.Default.Equals(o, item), target);
    /// <summary>
    /// On a miss, other() makes a new value, which is appended and returned, so a later call with
    /// the same condition finds it instead of making another.
    /// </summary>
    public static T FirstOrDefault<T>(this IList<T> source, Func<T, bool> condition, Func<T> other) { Guard.NotNull(source, "source"); var index = source.FindIndex(o => condition(o)); if (index >= 0) return source[index]; var value = other(); source.Add(value); return value; }
}
