/// <summary>
/// File or folder (<c>gh_eval_ok</c>); a filter rule names the kinds it applies to (3: both). The folder browse lists by
/// <c>eval_l2</c> (both), <c>eval_m2</c> (folders) and <c>eval_n2</c> (files).
/// </summary>
[System.Flags]
internal enum FileSystemEntryKind
{
    None = 0,
    Directory = 1,
    File = 2,
    eval_l2 = Directory | File,
    eval_m2 = Directory,
    eval_n2 = File,
}
