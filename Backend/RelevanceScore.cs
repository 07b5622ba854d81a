/*
 * Wraps a double as an ordered, equatable relevance score: every comparison and equality operator
 * routes through CompareTo or Equals(RelevanceScore), which compare the wrapped doubles directly.
 * Doubles become scores implicitly, but reading the double back needs Value or an explicit cast.
 */
using System;
using System.Globalization;

internal readonly struct RelevanceScore : IComparable<RelevanceScore>, IEquatable<RelevanceScore>
{
    private readonly double _value;

    public double Value => _value;

    public RelevanceScore(double value)
    {
        this._value = value;
    }

    /// <summary>
    /// The lowest finite double, so it serves as a starting point that any finite score compares
    /// greater than or equal to.
    /// </summary>
    internal static RelevanceScore MinValue => (RelevanceScore)double.MinValue;

    public static implicit operator RelevanceScore(double value)
    {
        return new RelevanceScore(value);
    }

    public static explicit operator double(RelevanceScore score)
    {
        return score.Value;
    }

    public int CompareTo(RelevanceScore other)
    {
        return this.Value.CompareTo(other.Value);
    }

    public override string ToString()
    {
        // The invariant culture gives the same text on every machine, so 1.5 prints as "1.5" and
        // never as "1,5".
        return this.Value.ToString(NumberFormatInfo.InvariantInfo);
    }

    public override bool Equals(object obj)
    {
        RelevanceScore score;
        // A null or any boxed value of another type gives false.
        if (obj is RelevanceScore)
        {
            score = (RelevanceScore)obj;
            return Equals(score);
        }
        return false;
    }

    public bool Equals(RelevanceScore other)
    {
        return this.Value == other.Value;
    }

    public override int GetHashCode()
    {
        // Hashes the wrapped double, so scores that Equals treats as equal hash the same.
        return System.HashCode.Combine(this.Value);
    }

    public static bool operator ==(RelevanceScore left, RelevanceScore right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(RelevanceScore left, RelevanceScore right)
    {
        return !(left == right);
    }

    public static bool operator <(RelevanceScore left, RelevanceScore right)
    {
        return left.CompareTo(right) < 0;
    }

    public static bool operator <=(RelevanceScore left, RelevanceScore right)
    {
        return left.CompareTo(right) <= 0;
    }

    public static bool operator >(RelevanceScore left, RelevanceScore right)
    {
        return left.CompareTo(right) > 0;
    }

    public static bool operator >=(RelevanceScore left, RelevanceScore right)
    {
        return left.CompareTo(right) >= 0;
    }
}
