using System.Buffers;
using System.Runtime.CompilerServices;

namespace VeltaZa;

/// <summary>
/// A segmented list that uses ArrayPool for memory management with pages of 2048 entries.
/// </summary>
internal class SegmentedList<T> : IDisposable
{
    private int _offset;
    private int _pageIndex = 0;
    private const int _pageEntries = 2048; // number of entries per page;
    private bool _disposed = false;
    private readonly List<T[]> _pages = new(10);

    public SegmentedList()
    {
        // Renting the first page here keeps _pages[_pageIndex] valid before the first add.
        _pages.Add(ArrayPool<T>.Shared.Rent(_pageEntries));
    }

    /// <summary>
    /// Reserves the next slot in the segmented list and returns a reference to it.
    /// </summary>
    public ref T AddRef()
    {
        // Get the current page
        T[] page = _pages[_pageIndex];
        // Get the next offset
        int i = _offset++;

        // Check if we need a new page
        if (i >= _pageEntries)
        {
            _pageIndex++;
            // Slot 0 of the new page is handed out by this call, so the next free slot is 1.
            _offset = 1;
            i = 0;

            // Get a new page
            page = ArrayPool<T>.Shared.Rent(_pageEntries);
            _pages.Add(page);
        }

        return ref page[i];
        
    }
    
    
    
    /// <summary>
    /// Adds a range of items to the segmented list.
    /// </summary>
    /// <param name="count"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public T[] AddRange(int count, out int index)
    {
        // Check if the count is greater than the size of a page
        if (count > _pageEntries)
        {
            throw new ArgumentException();
        }

        // Check if the range can fit in the current page
        if (_offset + count >= _pageEntries)
        {
            // Increment the current page
            _pageIndex++;
            // The range starts at index 0 of the new page, so the next free slot is count. For
            // example, with offset 2000 and count 100, 2100 >= 2048 starts a new page and leaves
            // the offset at 100.
            _offset = count; // Reset the offset - add the count because we are adding a range
            
            // Get a new page
            index = 0; 
            T[] newPage = ArrayPool<T>.Shared.Rent(_pageEntries);
            _pages.Add(newPage);
            return newPage;
        }
        else
        {
            // Get the next offset
            index = _offset;
            
            // Increment the offset
            int _ = _offset += count;

            // Get the current page
            return _pages[_pageIndex];
        }  
    }

    /// <summary>
    /// Removes the specified count from the current offset.
    /// </summary>
    /// <param name="count"> The count that need removing</param>
    public void RemoveRange(in int count)
    {
        // Only the offset within the current page moves back; rented pages stay until Dispose.
        _offset -= count;
    }

    /// <summary>
    /// Disposes the segmented list and releases the memory.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Disposes the object and releases all the memory used by the segmented list.
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
        if (!disposing) return;

        // Pages go back to the pool only once, so repeated Dispose calls never return the same
        // array twice.
        if (_disposed) return;
        
        for (int i = 0; i < _pages.Count; i++)
        {
            // Pages are not cleared, so the next renter may see the old values.
            ArrayPool<T>.Shared.Return(_pages[i], clearArray: false);
        }
        
        _disposed = true;
    }
    
}
