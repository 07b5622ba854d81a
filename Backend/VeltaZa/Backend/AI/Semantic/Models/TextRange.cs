/*
 * Immutable pair of integer positions, Start and End, with value equality over both fields.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.AI.Semantic.Models;

[DebuggerDisplay("Start = {Start}, End = {End}")]
public readonly struct TextRange : IEquatable<TextRange>
{
    public int Start { get; }

    public int End { get; }

    /// <summary>
    /// The single-argument form makes a zero-width range: for start 5, Start and End are both 5.
    /// </summary>
    public TextRange(int start)
    {
        Start = start;
        End = start;
    }

    public TextRange(int start, int end)
    {
        Start = start;
        End = end;
    }

    public bool Equals(TextRange other)
    {
        if (Start != other.Start)
        {
            return false;
        }

        return End == other.End;
    }

    public override bool Equals(object? obj)
    {
        return obj is TextRange other && Equals(other);
    }

    /// <summary>
    /// Hashes both fields, so ranges that are equal under Equals always hash alike, while (2, 7)
    /// and (7, 2) are unequal.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Start, End);
    }

    public static bool operator ==(TextRange range1, TextRange range2)
    {
        return range1.Equals(range2);
    }

    public static bool operator !=(TextRange range1, TextRange range2)
    {
        return !range1.Equals(range2);
    }
}
