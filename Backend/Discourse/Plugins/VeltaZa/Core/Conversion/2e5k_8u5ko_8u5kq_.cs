/*
 * Static path and file-system helpers: name length checks, reparse-point detection, directory size
 * sums, a near-equal time test, separator handling and splitting of path strings, and lookup of
 * existing files or directories. The string splitters treat both '/' and '\\' as separators on
 * every platform, while separator normalizing and root checks branch on whether the current system
 * is Windows. No mutable state is shared; the only shared values are the read-only Windows flag
 * and separator array.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Discourse.Plugins.VeltaZa.Core.Conversion;

internal static class FileSystemHelper
{
public const int MaxFileNameLength = 500;
public const int MaxDirectoryNameLength = 200;
public const int MaxPathLength = 500;

/// <summary>
/// Evaluated once when the type initializes; NormalizeSeparators and IsRootPath branch on it.
/// </summary>
private static readonly bool IsWindows = OperatingSystemType.GetCurrent().IsWindows();

public static readonly char DirectorySeparator = Path.DirectorySeparatorChar;

private static readonly char[] Separators = ['/', '\\'];

#region 文件名校验
/// <summary>
/// 判断文件名是否符合规范。
/// </summary>
public static bool IsValidFileName(string fileName)
{
// A null name gives a null comparison result, which is false, so null is rejected; a name of
// exactly 500 characters is also rejected.
return fileName?.Length < MaxFileNameLength;
}
#endregion

#region 重解析点
/// <summary>
/// 目录是否是一个重解析点。
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public static bool IsReparsePoint(DirectoryInfo directory)
{
return (directory.Attributes & FileAttributes.ReparsePoint) != 0;
}
#endregion

#region 父目录重解析点
/// <summary>
/// 目录的某个父目录是否是一个重解析点。
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public static bool HasReparsePointParent(DirectoryInfo directory)
{
// Starts from the parent, so the directory itself is not tested, and climbs until Parent is null
// at the root.
for (var parent = directory.Parent; parent != null; parent = parent.Parent)
{
if (IsReparsePoint(parent))
{
return true;
}
}
return false;
}
#endregion

#region 目录大小
/// <inheritdoc cref="GetDirectorySize(string)"/>
public static Task<long> GetDirectorySizeAsync(string path)
{
return Task.Run(() => GetDirectorySize(path));
}

/// <summary>
/// 计算目录下所有文件的总大小。
/// </summary>
public static long GetDirectorySize(string path)
{
var directory = new DirectoryInfo(path);
if (!directory.Exists)
{
return 0L;
}
// Includes all subdirectories; a file reported as not existing during enumeration adds 0.
return directory.EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Exists ? file.Length : 0L);
}
#endregion

#region 时间比较
/// <summary>
/// 判断两个时间是否相差不到一秒。
/// </summary>
public static bool IsSameTime(DateTime time, DateTime other)
{
// Any difference in the minute or a larger unit returns false even for close times, e.g.
// 10:00:59.9 and 10:01:00.1 are 0.2 s apart but give false.
if (time.Year != other.Year || time.Month != other.Month || time.Day != other.Day || time.Hour != other.Hour || time.Minute != other.Minute)
{
return false;
}
if (time.Second == other.Second)
{
return true;
}
return Math.Abs((time - other).TotalSeconds) < 1;
}
#endregion

#region 文件系统类型
/// <summary>
/// 获取文件系统项的类型。
/// </summary>
public static FileSystemType GetFileSystemType(this FileSystemInfo info)
{
if (info is DirectoryInfo)
{
return FileSystemType.Directory;
}

if (info is FileInfo)
{
return FileSystemType.File;
}

return FileSystemType.None;
}
#endregion

#region 路径分隔符
/// <summary>
/// 在 Windows 上将路径中的 '/' 替换为 '\'。
/// </summary>
public static string NormalizeSeparators(string path)
{
if (IsWindows)
{
return path.Replace("/", "\\");
}
return path;
}
#endregion

#region 根路径
/// <summary>
/// 判断路径是否是根路径。
/// </summary>
public static bool IsRootPath(string path)
{
if (IsWindows)
{
// Only the form "C:\" counts; "C:/" matches only after NormalizeSeparators.
return path.Length == 3 && path[1] == ':' && path[2] == '\\';
}
return path.Length == 1 && path[0] == '/';
}
#endregion

#region 拆分路径
/// <summary>
/// 将路径拆分为所在目录和名称。
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public static void SplitPath(string path, out string directory, out string name)
{
if (string.IsNullOrEmpty(path))
{
#pragma warning disable CA2208 // 正确地实例化参数异常
throw new ArgumentNullException(nameof(path));
#pragma warning restore CA2208 // 正确地实例化参数异常
}

var index = path.LastIndexOfAny(Separators);
if (index == -1)
{
directory = null;
name = path;
return;
}

ReadOnlySpan<char> s = path;
// With a trailing separator the search repeats without it, so "a/b/" gives "a/" and "b", while
// "b/" gives a null directory and the untrimmed "b/" as the name.
if (index == path.Length - 1)
{
s = path.AsSpan(0, path.Length - 1);
index = s.LastIndexOfAny(Separators);
if (index == -1)
{
directory = null;
name = path;
return;
}
}

// The directory part keeps its trailing separator, e.g. "a/b" gives "a/".
directory = new String(s[..(index + 1)]);
name = new String(s[(index + 1)..]);
}
#endregion

#region 目录名
/// <summary>
/// 获取路径中最后一个分隔符之前的部分。
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public static string GetDirectoryName(string path)
{
var index = path.LastIndexOfAny(Separators);
if (index == -1)
{
return null;
}
// Unlike SplitPath this drops the separator: "a/b" gives "a", and "/x" gives an empty string.
return new String(path.AsSpan()[..index]);
}
#endregion

#region 父路径
/// <summary>
/// 从路径末尾去掉名称，得到父路径。
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]
public static string GetParentPath(string path, string name)
{
if (path == null)
{
throw new ArgumentNullException(nameof(path));
}

if (name == null)
{
throw new ArgumentNullException(nameof(name));
}

// Only lengths are used, not whether the path ends with the name: "dir/file.txt" with "file.txt"
// gives "dir/", and equal lengths give null.
if (path.Length == name.Length)
{
return null;
}

return new String(path.AsSpan()[..(path.Length - name.Length)]);
}
#endregion

#region 分隔符数量
/// <summary>
/// 统计路径中分隔符的数量。
/// </summary>
public static int GetSeparatorCount([NotNull] string path)
{
var count = 0;
// '/' and '\\' are counted in separate passes and summed, so "a/b\\c" gives 2.
for (var index = path.IndexOf('/'); index != -1; index = path.IndexOf('/', index + 1))
{
count++;
}
for (var index = path.IndexOf('\\'); index != -1; index = path.IndexOf('\\', index + 1))
{
count++;
}
return count;
}
#endregion

#region 查找文件系统项
/// <summary>
/// 查找已存在的文件或目录，都不存在时返回 null。
/// </summary>
public static FileSystemInfo FindFileSystemInfo(string path)
{
return FindFileSystemInfo(path, out _);
}

/// <summary>
/// 查找已存在的文件或目录，都不存在时返回 null。
/// </summary>
public static FileSystemInfo FindFileSystemInfo(string path, out bool isDirectory)
{
isDirectory = false;
// The file is checked before the directory; isDirectory becomes true only when the directory
// branch returns.
var file = new FileInfo(path);
if (file.Exists)
{
return file;
}

var directory = new DirectoryInfo(path);
if (!directory.Exists)
{
return null;
}

isDirectory = true;
return directory;
}

/// <summary>
/// 获取文件或目录信息，都不存在时返回一个表示不存在项的对象。
/// </summary>
public static FileSystemInfo GetFileSystemInfo(string path)
{
var file = new FileInfo(path);
if (file.Exists)
{
return file;
}

var directory = new DirectoryInfo(path);
if (directory.Exists)
{
return directory;
}

// Unlike FindFileSystemInfo, this never returns null; a missing path yields a
// MissingFileSystemInfo built from the path and its final name from Path.GetFileName.
return new MissingFileSystemInfo(path, Path.GetFileName(path));
}
#endregion
}
