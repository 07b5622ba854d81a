/*
 * Generic helpers for casting, culture-invariant conversion, membership tests and conditional
 * chaining on any value; the methods share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

internal static class ObjectExtensions
{
	public static T As<T>(this object value) where T : class
	{
		return (T)value;
	}

	public static T To<T>(this object value) where T : struct
	{
		// Convert.ChangeType cannot produce a Guid, so the Guid is parsed from the value's
		// invariant string through its type converter.
		if (typeof(T) == typeof(Guid))
		{
			return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value.ToString());
		}
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public static bool In<T>(this T value, params T[] values)
	{
		// A null comparer makes the search use EqualityComparer<T>.Default.
		return MemoryExtensions.Contains(new ReadOnlySpan<T>(values), value, comparer: null);
	}

	public static bool In<T>(this T value, IEnumerable<T> values)
	{
		return Enumerable.Contains(values, value);
	}

	public static T If<T>(this T value, bool condition, Func<T, T> transform)
	{
		if (condition)
		{
			return transform(value);
		}
		return value;
	}

	public static T If<T>(this T value, bool condition, Action<T> action)
	{
		if (condition)
		{
			action(value);
		}
		return value;
	}
}
