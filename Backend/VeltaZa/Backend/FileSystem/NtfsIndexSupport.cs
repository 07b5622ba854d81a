namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Whether a volume can have an NTFS index (<see cref="Services.UsnIndex"/>): an NTFS volume of an elevated Windows
/// process can (eval_b), any other cannot (eval_c).
/// </summary>
internal enum NtfsIndexSupport
{
    eval_b = 1,
    eval_c = 2,
}
