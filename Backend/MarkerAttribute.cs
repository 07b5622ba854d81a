using System;

/// <summary>
/// Attribute with no members; any meaning it has comes only from code that looks for it.
/// </summary>
internal class MarkerAttribute : Attribute
{
}
