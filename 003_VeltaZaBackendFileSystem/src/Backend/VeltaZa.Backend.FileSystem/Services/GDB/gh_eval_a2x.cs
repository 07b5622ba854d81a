namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Settings of the NTFS volume index (the volume provider <c>gh_eval_a2c</c> hands them to each volume's index).
/// </summary>
internal class gh_eval_a2x
{
}
