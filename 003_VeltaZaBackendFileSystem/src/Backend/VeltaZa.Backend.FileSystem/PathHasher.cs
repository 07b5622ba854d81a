namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// What the folder browse service is given as its "path hasher" (<c>gh_eval_a3c</c>) and never reads. The first commit's
/// gh_eval_a3c.cs holds FilterRuleGroupFactory, left out (its base and rule types are declared nowhere).
/// </summary>
internal class PathHasher
{
}
