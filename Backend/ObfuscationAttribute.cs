/*
 * Partially sorts an array so that the smallest elements end up in order at its front, using
 * repeated quickselect-style partitioning before a final sort of only that prefix. The public
 * TopSort overloads funnel into one worker that picks a pivot, partitions, and narrows toward
 * index top. Partition has typed int and long copies, and the generic one dispatches to them when
 * no comparer is given.
 */
using System;
using System.Collections.Generic;

internal class QuickSort<T>
{
    /// <summary>
    /// Hole-based partition: the pivot is parked at low, then the high scan and the low scan take
    /// turns filling the gap. For example, with [3,8,1,5] and pivot 3 the result is [1,3,8,5] and
    /// it returns 1.
    /// </summary>
    private static int Partition(int[] array, int low, int high, int pivotIndex)
    {
        int pivot = array[pivotIndex];
        array[pivotIndex] = array[low];
        array[low] = pivot;

        while (low < high)
        {
            while (array[high] >= pivot && high > low)
            {
                high--;
            }

            if (high > low)
            {
                array[low] = array[high];
            }

            while (array[low] <= pivot && high > low)
            {
                low++;
            }

            if (high > low)
            {
                array[high] = array[low];
            }
        }

        // Put the pivot back into the last gap so that everything before it is <= pivot and
        // everything after it is >= pivot.
        array[low] = pivot;
        return low;
    }

    private static int Partition(long[] array, int low, int high, int pivotIndex)
    {
        long pivot = array[pivotIndex];
        array[pivotIndex] = array[low];
        array[low] = pivot;

        while (low < high)
        {
            while (array[high] >= pivot && high > low)
            {
                high--;
            }

            if (high > low)
            {
                array[low] = array[high];
            }

            while (array[low] <= pivot && high > low)
            {
                low++;
            }

            if (high > low)
            {
                array[high] = array[low];
            }
        }

        array[low] = pivot;
        return low;
    }

    /// <summary>
    /// A null comparer reaches the typed copies only for int or long, and TopSort sorts every other
    /// null-comparer case before it calls this.
    /// </summary>
    private static int Partition(T[] array, int low, int high, int pivotIndex, IComparer<T> comparer)
    {
        if (comparer == null)
        {
            // Casting through Array lets T[] be reinterpreted as int[] or long[] once the type
            // check has passed.
            Array values = array;

            if (typeof(T) == typeof(int))
            {
                return QuickSort<T>.Partition((int[])values, low, high, pivotIndex);
            }

            if (typeof(T) == typeof(long))
            {
                return QuickSort<T>.Partition((long[])values, low, high, pivotIndex);
            }
        }

        T pivot = array[pivotIndex];
        array[pivotIndex] = array[low];
        array[low] = pivot;

        while (low < high)
        {
            while (comparer.Compare(array[high], pivot) >= 0 && high > low)
            {
                high--;
            }

            if (high > low)
            {
                array[low] = array[high];
            }

            while (comparer.Compare(array[low], pivot) <= 0 && high > low)
            {
                low++;
            }

            if (high > low)
            {
                array[high] = array[low];
            }
        }

        array[low] = pivot;
        return low;
    }

    public static void TopSort(T[] array, int top)
    {
        QuickSort<T>.TopSort(array, top, null);
    }

    public static void TopSort(T[] array, int top, IComparer<T> comparer)
    {
        QuickSort<T>.TopSort(array, array.Length, top, comparer);
    }

    public static void TopSort(T[] array, int length, int top, IComparer<T> comparer)
    {
        // With no comparer and no typed partition, the whole prefix of length elements is sorted
        // with the default ordering.
        if (comparer == null && typeof(T) != typeof(int) && typeof(T) != typeof(long))
        {
            Array.Sort<T>(array, 0, length);
            return;
        }

        if (length <= 2)
        {
            Array.Sort<T>(array, 0, length, comparer);
            return;
        }

        // Partitioning gains little here: with length 10 and top 5, all 10 elements are sorted.
        if (top >= length / 2)
        {
            Array.Sort<T>(array, 0, length, comparer);
            return;
        }

        int position = QuickSort<T>.Partition(array, 0, length - 1, length / 2, comparer);
        int last = position;

        // Keep partitioning until the last settled position is at or past top and the current
        // pivot sits at or before top.
        while (last < top || position > top)
        {
            last = position;

            if (position > top)
            {
                position = QuickSort<T>.Partition(array, 0, position, position / 2, comparer);

                // If a partition returns the same index again, step left so the range still
                // shrinks.
                if (position == last)
                {
                    position--;
                }
            }
            else if (position < length - 1)
            {
                position = QuickSort<T>.Partition(array, position + 1, length - 1, position + (length - position) / 2, comparer);
            }
            else
            {
                last = length - 1;
                break;
            }
        }

        if (last >= length)
        {
            Array.Sort<T>(array, 0, last, comparer);
        }
        else
        {
            // Only indices 0 to last are sorted, and everything after them is left unordered.
            Array.Sort<T>(array, 0, last + 1, comparer);
        }
    }
}
