namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The path hasher (<c>gh_eval_a3c</c>) the folder browse service is given; nothing it does reads it.
/// </summary>
internal class PathHasher
{
}
