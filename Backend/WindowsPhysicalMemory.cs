using System.Runtime.InteropServices;

/// <summary>
/// Windows 物理内存（KB）
/// </summary>
internal static class WindowsPhysicalMemory
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private class MemoryStatusEx
    {
        public uint dwLength = (uint)Marshal.SizeOf(typeof(MemoryStatusEx));
        public uint dwMemoryLoad;
        public ulong ullTotalPhys;
        public ulong ullAvailPhys;
        public ulong ullTotalPageFile;
        public ulong ullAvailPageFile;
        public ulong ullTotalVirtual;
        public ulong ullAvailVirtual;
        public ulong ullAvailExtendedVirtual;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GlobalMemoryStatusEx([In, Out] MemoryStatusEx buffer);

    private static MemoryStatusEx Read()
    {
        var status = new MemoryStatusEx();
        if (!GlobalMemoryStatusEx(status))
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }
        return status;
    }

    /// <summary>
    /// 物理内存总量（KB）
    /// </summary>
    public static long GetTotalKb() => (long)(Read().ullTotalPhys / 1024);

    /// <summary>
    /// 可用物理内存（KB）
    /// </summary>
    public static long GetAvailableKb() => (long)(Read().ullAvailPhys / 1024);
}
