namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// What the folder browse service is given as its "path hasher" (<c>PathHasher</c>) and never reads. The first commit's
/// PathHasher.cs holds FilterRuleGroupFactory, left out (its base and rule types are declared nowhere).
/// </summary>
internal class PathHasher
{
}
