namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// Whether a <see cref="PathFilter"/> keeps a search to its folder or leaves the folder out.
/// </summary>
internal enum PathFilterBehavior
{
    Allow = 0,
    Deny = 1
}
