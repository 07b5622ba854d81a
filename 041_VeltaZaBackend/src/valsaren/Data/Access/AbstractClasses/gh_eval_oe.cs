using System.IO;

/// <summary>
/// File-system path helpers (the rest of its members come with the file-system part): the directory separator.
/// </summary>
internal static partial class gh_eval_oe
{
    public static readonly char asz = Path.DirectorySeparatorChar;
}
