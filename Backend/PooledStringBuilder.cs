using System;
using System.Buffers;

/// <summary>
/// A string builder on a pooled char buffer, for building short strings without extra allocations.
/// Dispose it to give the buffer back to the pool.
/// </summary>
internal struct PooledStringBuilder : IDisposable
{
    private char[] buffer;
    private int length;

    public PooledStringBuilder(int capacity)
    {
        buffer = ArrayPool<char>.Shared.Rent(Math.Max(capacity, 16));
        length = 0;
    }

    /// <summary>The number of characters appended so far.</summary>
    public int GetLength() => length;

    /// <summary>Appends a character.</summary>
    public void Append(char c)
    {
        EnsureCapacity(1);
        buffer[length++] = c;
    }

    /// <summary>Appends a string.</summary>
    public void eval_f(string s)
    {
        if (string.IsNullOrEmpty(s))
            return;
        Append(s.AsSpan());
    }

    /// <summary>Appends a character <paramref name="count"/> times.</summary>
    public void Append(char c, int count)
    {
        EnsureCapacity(count);
        buffer.AsSpan(length, count).Fill(c);
        length += count;
    }

    /// <summary>Appends characters.</summary>
    public void Append(ReadOnlySpan<char> value)
    {
        EnsureCapacity(value.Length);
        value.CopyTo(buffer.AsSpan(length));
        length += value.Length;
    }

    public override string ToString() => buffer == null ? string.Empty : new string(buffer, 0, length);

    /// <summary>Gives the buffer back to the pool (as <see cref="Dispose"/>).</summary>
    public void Free() => Dispose();

    public void Dispose()
    {
        var toReturn = buffer;
        buffer = null;
        length = 0;
        if (toReturn != null)
            ArrayPool<char>.Shared.Return(toReturn);
    }

    private void EnsureCapacity(int additional)
    {
        buffer ??= ArrayPool<char>.Shared.Rent(Math.Max(additional, 16));
        if (length + additional <= buffer.Length)
            return;
        var larger = ArrayPool<char>.Shared.Rent(Math.Max(buffer.Length * 2, length + additional));
        buffer.AsSpan(0, length).CopyTo(larger);
        ArrayPool<char>.Shared.Return(buffer);
        buffer = larger;
    }
}
