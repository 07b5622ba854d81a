#nullable enable

using System;

/// <summary>
/// A source of line entries (<see cref="LineEntryHeader"/> headers followed by their text) that the fuzzy scorer reads.
/// </summary>
unsafe interface ILineSource
{
    /// <summary>The entry header at byte <paramref name="position"/>.</summary>
    LineEntryHeader* eval_b(in long position);

    /// <summary>The text of <paramref name="variant"/> chars at byte offset <paramref name="content"/>.</summary>
    ReadOnlySpan<char> eval_b(in uint content, in int variant);
}
