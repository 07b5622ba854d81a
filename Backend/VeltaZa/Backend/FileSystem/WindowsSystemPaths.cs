using System.Text.RegularExpressions;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Paths of Windows' own folders whose changes the watcher's ignore check (<see cref="FileSystemChangeIgnoreRules"/>) leaves out on Windows
/// (<c>WindowsSystemPaths</c>): <see cref="bkh"/> the Windows folder, <see cref="bki"/> the recycle bin and the volume information.
/// </summary>
internal sealed class WindowsSystemPaths
{
    public static readonly WindowsSystemPaths Instance = new WindowsSystemPaths();

    public readonly Regex bkh = new Regex(@"^[A-Za-z]:\\Windows\\", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    public readonly Regex bki = new Regex(@"^[A-Za-z]:\\(\$Recycle\.Bin|System Volume Information)\\", RegexOptions.Compiled | RegexOptions.IgnoreCase);
}
