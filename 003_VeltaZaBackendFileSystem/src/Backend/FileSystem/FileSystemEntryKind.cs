/// <summary>
/// File or folder (<c>gh_eval_ok</c>); a filter rule names the kinds it applies to (3: both).
/// </summary>
[System.Flags]
internal enum FileSystemEntryKind
{
    None = 0,
    Directory = 1,
    File = 2,
}
