#nullable enable
using System;

/// <summary>
/// How a pattern is matched in a text: anywhere in it, at its start or end, or as a regular expression.
/// </summary>
[Flags]
internal enum PatternMatchMode
{
    None = 0,
    Substring = 1,
    Prefix = 2,
    Suffix = 4,
    Regex = 8,
}
