/*
 * Immutable value for one semantic search hit: the Id and Sequence of the matched chunk, its Text,
 * and a Relevance score. Equality compares all four members, so two hits that differ only in score
 * are unequal.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.AI.Semantic.Models;

/// <summary>
/// 语义检索结果
/// </summary>
[DebuggerDisplay("Id = {Id}, Sequence = {Sequence}, Text = {Text}, Relevance = {Relevance}")]
public readonly struct SearchResult : IEquatable<SearchResult>
{
    public SearchResult(string id, int sequence, string text, double relevance)
    {
        Id = id;
        Sequence = sequence;
        Text = text;
        Relevance = relevance;
    }

    public string Id { get; }

    public int Sequence { get; }

    public string Text { get; }

    public double Relevance { get; }

    public bool Equals(SearchResult other)
    {
        // Id and Text use string value comparison, which is ordinal and case-sensitive, not
        // reference identity.
        if (Id != other.Id)
        {
            return false;
        }

        if (Sequence != other.Sequence)
        {
            return false;
        }

        if (Text != other.Text)
        {
            return false;
        }

        // Uses double.Equals rather than ==, so two NaN relevance values compare equal and Equals
        // stays consistent with GetHashCode.
        return Relevance.Equals(other.Relevance);
    }

    public override bool Equals(object? obj)
    {
        return obj is SearchResult other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Id, Sequence, Text, Relevance);
    }

    public static bool operator ==(SearchResult result1, SearchResult result2)
    {
        return result1.Equals(result2);
    }

    public static bool operator !=(SearchResult result1, SearchResult result2)
    {
        return !result1.Equals(result2);
    }
}
