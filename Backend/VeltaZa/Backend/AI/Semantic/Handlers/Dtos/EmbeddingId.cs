/*
 * Represents a text span by start and end positions with value equality, so two instances holding
 * the same bounds compare and hash as equal.
 */
using System;
using System.Diagnostics;
using VeltaZa.Backend.AI.Semantic.Models;

namespace VeltaZa.Backend.AI.Semantic.Handlers.Dtos;

[DebuggerDisplay("Start = {Start}, End = {End}")]
public class TextRangeDto : IEquatable<TextRangeDto>
{
    public int Start { get; init; }

    public int End { get; init; }

    /// <summary>
    /// Builds an empty span: a start of 5 gives Start = 5 and End = 5.
    /// </summary>
    public TextRangeDto(int start)
    {
        Start = start;
        End = start;
    }

    public TextRangeDto(int start, int end)
    {
        Start = start;
        End = end;
    }

    public bool Equals(TextRangeDto? other)
    {
        if (other is null)
        {
            return false;
        }

        if (Start != other.Start)
        {
            return false;
        }

        return End == other.End;
    }

    public override bool Equals(object? obj)
    {
        return obj is TextRangeDto other && Equals(other);
    }

    /// <summary>
    /// Hashes both bounds, matching Equals, so equal ranges land in the same hash bucket.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Start, End);
    }

    /// <summary>
    /// Delegates to Equals, so the operators compare bounds rather than references.
    /// </summary>
    public static bool operator ==(TextRangeDto id1, TextRangeDto id2)
    {
        return id1.Equals(id2);
    }

    public static bool operator !=(TextRangeDto id1, TextRangeDto id2)
    {
        return !id1.Equals(id2);
    }
}
