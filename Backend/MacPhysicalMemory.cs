using System.Text.RegularExpressions;

/// <summary>
/// macOS 物理内存（KB），读取 sysctl 与 vm_stat
/// </summary>
internal static class MacPhysicalMemory
{
    /// <summary>
    /// 可用物理内存（KB）：空闲页与可回收页
    /// </summary>
    public static long GetAvailableKb()
    {
        var text = ProcessHelper.Run("/usr/bin/vm_stat", new string[0]).GetOutputText();
        var pageSize = Match(text, @"page size of (\d+) bytes");
        var free = Match(text, @"Pages free:\s+(\d+)");
        var inactive = Match(text, @"Pages inactive:\s+(\d+)");
        var speculative = Match(text, @"Pages speculative:\s+(\d+)");
        return (free + inactive + speculative) * pageSize / 1024;
    }

    /// <summary>
    /// 物理内存总量（KB）
    /// </summary>
    public static long GetTotalKb()
    {
        var text = ProcessHelper.Run("/usr/sbin/sysctl", new[] { "-n", "hw.memsize" }).GetOutputText();
        return long.Parse(text.Trim()) / 1024;
    }

    private static long Match(string text, string pattern)
    {
        var match = Regex.Match(text, pattern);
        return match.Success ? long.Parse(match.Groups[1].Value) : 0L;
    }
}
