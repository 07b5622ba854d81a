/*
 * Wraps a value with a MatchScore built from a double, so scored results can be sorted, compared
 * and converted back to a plain value or a double. Ordering looks only at the score, while
 * equality and hashing use both the value and the score. Implicit conversions let callers treat an
 * item as its value, as its score, or build one from a KeyValuePair of value and double.
 */
using System;
using System.Collections.Generic;

internal readonly struct ScoredItem<T> : IComparable<ScoredItem<T>>, IEquatable<ScoredItem<T>> {
	private readonly T value;
	private readonly MatchScore score;
	public ScoredItem(T value, double score) {
		this.value = value;
		this.score = MatchScore.FromDouble(score);
	}

	public T Value {
		get { return this.value; }
	}

	public MatchScore Score {
		get { return this.score; }
	}

	/// <summary>
	/// Two items with different values but equal scores compare as 0 here, yet Equals reports them
	/// unequal.
	/// </summary>
	public int CompareTo(ScoredItem<T> other) {
		return this.Score.CompareTo(other.Score);
	}

	public override string ToString() {
		return $"{this.Score}, {this.Value}";
	}

	public static implicit operator double(ScoredItem<T> item) {
		return MatchScore.ToDouble(item.Score);
	}

	public static implicit operator T(ScoredItem<T> item) {
		return item.Value;
	}

	/// <summary>
	/// The pair's key becomes the value and its double becomes the score, so dictionary entries
	/// convert directly.
	/// </summary>
	public static implicit operator ScoredItem<T>(KeyValuePair<T, double> pair) {
		return new ScoredItem<T>(pair.Key, pair.Value);
	}

	public override bool Equals(object obj) {
		if (obj is ScoredItem<T>) {
			ScoredItem<T> other = (ScoredItem<T>)obj;
			return this.Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Uses the default comparer for T, so a null value equals only another null value.
	/// </summary>
	public bool Equals(ScoredItem<T> other) {
		if (EqualityComparer<T>.Default.Equals(this.Value, other.Value)) {
			return this.Score.Equals(other.Score);
		}
		return false;
	}

	public override int GetHashCode() {
		return HashCode.Combine(this.Value, this.Score);
	}

	public static bool operator ==(ScoredItem<T> left, ScoredItem<T> right) {
		return left.Equals(right);
	}

	public static bool operator !=(ScoredItem<T> left, ScoredItem<T> right) {
		return !(left == right);
	}

	public static bool operator <(ScoredItem<T> left, ScoredItem<T> right) {
		return left.CompareTo(right) < 0;
	}

	public static bool operator <=(ScoredItem<T> left, ScoredItem<T> right) {
		return left.CompareTo(right) <= 0;
	}

	public static bool operator >(ScoredItem<T> left, ScoredItem<T> right) {
		return left.CompareTo(right) > 0;
	}

	public static bool operator >=(ScoredItem<T> left, ScoredItem<T> right) {
		return left.CompareTo(right) >= 0;
	}

	internal static ScoredItem<T> CreateDefault() {
		return new ScoredItem<T>(default(T), MatchScore.ToDouble(MatchScore.Zero));
	}
}
