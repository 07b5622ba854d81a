/*
 * Keeps the caller's array reference behind a read-only property; the array's elements stay
 * writable.
 */
namespace Study.SearchEngine.Indexing
{
    internal class ArrayWrapper<T>
    {
        public ArrayWrapper(T[] items)
        {
            Items = items;
        }

        public T[] Items { get; }
    }
}
