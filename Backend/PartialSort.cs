/*
 * Reorders an array so that a leading prefix ends up sorted, using quickselect-style partitioning
 * and then Array.Sort on that prefix only. Without a comparer, int and long arrays use dedicated
 * partition loops, while other element types are fully sorted at once. Small arrays, or a top of
 * at least half the length, are also fully sorted.
 */
using System;
using System.Collections.Generic;

internal class PartialSort<T>
{
	public static void TopSort(T[] array, int top)
	{
		TopSort(array, top, null);
	}

	public static void TopSort(T[] array, int top, IComparer<T> comparer)
	{
		TopSort(array, array.Length, top, comparer);
	}

	/// <summary>
	/// Moves the pivot to left, then alternately fills holes from each end; returns the pivot's
	/// final index, with smaller-or-equal values before it and greater-or-equal after. For example,
	/// [3,1,2] with pivotIndex 0 becomes [2,1,3] and returns 2.
	/// </summary>
	private static int Partition(long[] array, int left, int right, int pivotIndex)
	{
		long pivot = array[pivotIndex];
		array[pivotIndex] = array[left];
		array[left] = pivot;
		while (left < right)
		{
			while (array[right] >= pivot && right > left)
			{
				right--;
			}
			if (right > left)
			{
				array[left] = array[right];
			}
			while (array[left] <= pivot && right > left)
			{
				left++;
			}
			if (right > left)
			{
				array[right] = array[left];
			}
		}
		array[left] = pivot;
		return left;
	}

	private static int Partition(int[] array, int left, int right, int pivotIndex)
	{
		int pivot = array[pivotIndex];
		array[pivotIndex] = array[left];
		array[left] = pivot;
		while (left < right)
		{
			while (array[right] >= pivot && right > left)
			{
				right--;
			}
			if (right > left)
			{
				array[left] = array[right];
			}
			while (array[left] <= pivot && right > left)
			{
				left++;
			}
			if (right > left)
			{
				array[right] = array[left];
			}
		}
		array[left] = pivot;
		return left;
	}

	private static int Partition(T[] array, int left, int right, int pivotIndex, IComparer<T> comparer)
	{
		if (comparer == null)
		{
			if (typeof(T) == typeof(int))
			{
				// The casts hold because T is exactly int or long here, so T[] is int[] or long[].
				return Partition((int[])(object)array, left, right, pivotIndex);
			}
			if (typeof(T) == typeof(long))
			{
				return Partition((long[])(object)array, left, right, pivotIndex);
			}
		}
		T pivot = array[pivotIndex];
		array[pivotIndex] = array[left];
		array[left] = pivot;
		while (left < right)
		{
			while (comparer.Compare(array[right], pivot) >= 0 && right > left)
			{
				right--;
			}
			if (right > left)
			{
				array[left] = array[right];
			}
			while (comparer.Compare(array[left], pivot) <= 0 && right > left)
			{
				left++;
			}
			if (right > left)
			{
				array[right] = array[left];
			}
		}
		array[left] = pivot;
		return left;
	}

	public static void TopSort(T[] array, int length, int top, IComparer<T> comparer)
	{
		if (comparer == null && typeof(T) != typeof(int) && typeof(T) != typeof(long))
		{
			Array.Sort(array, 0, length);
			return;
		}
		if (length <= 2 || top >= length / 2)
		{
			Array.Sort(array, 0, length, comparer);
			return;
		}
		// The first pivot is the middle element of the whole range.
		int index = Partition(array, 0, length - 1, length / 2, comparer);
		int last = index;
		while (last < top || index > top)
		{
			last = index;
			if (index > top)
			{
				// The pivot landed past top, so the left part [0, index] is re-partitioned around
				// its midpoint.
				index = Partition(array, 0, index, index / 2, comparer);
				if (index == last)
				{
					// The pivot stayed put because it was the range maximum, so the bound is
					// stepped down to keep shrinking.
					index--;
				}
			}
			else if (index < length - 1)
			{
				// The right part is partitioned around its midpoint; with length 10 and index 3,
				// the pivot index is 4 + 5/2 = 6.
				index = Partition(array, index + 1, length - 1, index + 1 + (length - index - 2) / 2, comparer);
			}
			else
			{
				last = length - 1;
				break;
			}
		}
		if (last >= length)
		{
			Array.Sort(array, 0, last, comparer);
		}
		else
		{
			// Only the prefix up to and including the last pivot position is sorted.
			Array.Sort(array, 0, last + 1, comparer);
		}
	}
}
