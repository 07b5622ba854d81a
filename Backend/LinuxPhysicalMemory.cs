using System.IO;

/// <summary>
/// Linux 物理内存（KB），读取 /proc/meminfo
/// </summary>
internal static class LinuxPhysicalMemory
{
    /// <summary>
    /// 物理内存总量（KB）
    /// </summary>
    public static long GetTotalKb() => ReadMemInfo("MemTotal:");

    /// <summary>
    /// 可用物理内存（KB）
    /// </summary>
    public static long GetAvailableKb() => ReadMemInfo("MemAvailable:");

    private static long ReadMemInfo(string key)
    {
        foreach (var line in File.ReadLines("/proc/meminfo"))
        {
            if (!line.StartsWith(key))
            {
                continue;
            }
            var parts = line.Substring(key.Length).Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            return long.Parse(parts[0]);
        }
        return 0L;
    }
}
