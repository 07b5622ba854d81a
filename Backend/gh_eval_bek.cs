/// <summary>
/// Reports physical memory sizes and assembles a hardware description. The memory methods ask a
/// per-OS helper for kilobytes, turn any exception into 0, then convert to GB with -1 meaning
/// "unknown". n() fills a gh_eval_bej with processor, disk, baseboard and video text gathered by
/// running OS tools (wmic, system_profiler, bash pipelines), plus Ethernet MAC addresses on every
/// platform.
/// </summary>
internal class gh_eval_bek
{
    public static float GetAvailableOrEstimatedMemorySizeGb(float A_0 = 0.5f)
    {
        // A non-positive result from the available-memory query falls back to a fraction of the
        // total; with the default 0.5 and 16 GB total this yields 8. If the total is also unknown
        // (-1), the result is -0.5.
        float num = GetAvailableMemorySizeGb();
        if (num > 0f)
        {
            return num;
        }
        return GetTotalMemorySizeGb() * A_0;
    }

    public static float GetAvailableMemorySizeGb()
    {
        long num = GetAvailableMemoryKb();
        if (!(num > 0L))
        {
            return -1f;
        }
        // Two divisions by 1024 turn KB into GB: 8388608 KB gives 8.
        return num / 1024f / 1024f;
    }

    public static long GetAvailableMemoryKb()
    {
        long result;
        try
        {
            // Any OS that is neither Windows nor Linux is treated as macOS here, unlike the
            // total-memory path, which checks macOS explicitly and otherwise returns 0.
            if (System.OperatingSystem.IsWindows())
            {
                result = WindowsPhysicalMemory.GetAvailableKb();
            }
            else if (System.OperatingSystem.IsLinux())
            {
                result = LinuxPhysicalMemory.GetAvailableKb();
            }
            else
            {
                result = MacPhysicalMemory.GetAvailableKb();
            }
        }
        catch (System.Exception)
        {
            // Exceptions from the platform helpers become 0, which callers read as "unknown".
            result = 0L;
        }
        return result;
    }

    public static float GetTotalMemorySizeGb()
    {
        long num = GetTotalMemoryKb();
        if (!(num > 0L))
        {
            return -1f;
        }
        return num / 1024f / 1024f;
    }

    public static long GetTotalMemoryKb()
    {
        long result;
        try
        {
            result = ReadPlatformMemoryBytes();
        }
        catch (System.Exception)
        {
            result = 0L;
        }
        return result;
    }

    /// <summary>
    /// Returns the helper's value unchanged; GetTotalMemorySizeGb treats it as kilobytes.
    /// </summary>
    private static long ReadPlatformMemoryBytes()
    {
        if (System.OperatingSystem.IsWindows())
        {
            return WindowsPhysicalMemory.GetTotalKb();
        }
        if (System.OperatingSystem.IsLinux())
        {
            return LinuxPhysicalMemory.GetTotalKb();
        }
        if (System.OperatingSystem.IsMacOS())
        {
            return MacPhysicalMemory.GetTotalKb();
        }
        return 0L;
    }

    public static gh_eval_bej n()
    {
        gh_eval_bej info = new gh_eval_bej();
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
            // Windows is the only branch that fills all four hardware fields.
            info.eval_j(GetWindowsProcessorIds());
            info.eval_i(GetWindowsBaseboardSerials());
            info.eval_h(GetWindowsDiskSerials());
            info.eval_g(GetWindowsVideoControllers());
        }
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
        {
            info.eval_j(GetMacProcessor());
            info.eval_h(GetMacStorageSerial());
            info.eval_g(GetMacDisplay());
        }
        else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
        {
            info.eval_j(GetLinuxProcessor());
            info.eval_h(GetLinuxDiskSerial());
            info.eval_i(GetLinuxBaseboardSerial());
            info.eval_g(GetLinuxVideoController());
        }
        // The enumerator runs lazily, so interfaces are only read when ToArray materialises it
        // here.
        info.eval_f(System.Linq.Enumerable.ToArray(GetEthernetMacAddresses()));
        return info;
    }

    private static System.Collections.Generic.IEnumerable<string> GetEthernetMacAddresses()
    {
        foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
            if (networkInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet)
            {
                // PhysicalAddress.ToString gives the hex digits without separators.
                yield return networkInterface.GetPhysicalAddress().ToString();
            }
        }
    }

    private static string[] GetWindowsProcessorIds()
    {
        return ToLines(RunWmic(ToArguments("cpu get ProcessorId")));
    }

    private static string[] GetWindowsBaseboardSerials()
    {
        return ToLines(RunWmic(ToArguments("baseboard get SerialNumber")));
    }

    private static string[] GetWindowsDiskSerials()
    {
        return ToLines(RunWmic(ToArguments("DISKDRIVE get SerialNumber")));
    }

    private static string[] GetWindowsVideoControllers()
    {
        return ToLines(RunWmic(ToArguments("path Win32_VideoController get Description")));
    }

    private static string RunWmic(params string[] arguments)
    {
        return RunProcess(System.IO.Path.Combine(System.Environment.SystemDirectory, "wbem\\wmic.exe"), arguments);
    }

    private static string[] ToLines(string text)
    {
        return SplitLines(text);
    }

    /// <summary>
    /// These argument strings contain no line breaks, so the split yields a one-element array and
    /// wmic receives the whole text as a single argument.
    /// </summary>
    private static string[] ToArguments(string text)
    {
        return SplitLines(text);
    }

    private static string[] SplitLines(string text)
    {
        // Empty entries are kept, so "A\r\nB\r\n" becomes ["A", "", "B", "", ""]. The wmic column
        // header also stays as the first element.
        return text.Split('\r', '\n');
    }

    private static string RunProcess(string fileName, params string[] arguments)
    {
        return ProcessHelper.Run(fileName, arguments).GetOutputText();
    }

    private static string[] GetMacProcessor()
    {
        string text = RunProcess("/usr/sbin/system_profiler", "SPHardwareDataType");
        // The whole tool output must begin with the label, or null is returned and passed on as
        // the field value.
        if (!text.StartsWith("Processor Name:"))
        {
            return null;
        }
        // Splitting on ':' gives the label first, then the value and any text after later colons.
        return text.Split(':');
    }

    private static string[] GetMacStorageSerial()
    {
        string text = RunProcess("/usr/sbin/system_profiler", "SPStorageDataType");
        if (text.StartsWith("Serial Number:"))
        {
            return text.Split(':');
        }
        return null;
    }

    private static string[] GetMacDisplay()
    {
        string text = RunProcess("/usr/sbin/system_profiler", "SPDisplaysDataType");
        if (text.StartsWith("Chipset Model:"))
        {
            return text.Split(':');
        }
        return null;
    }

    private static string[] GetLinuxProcessor()
    {
        // Only the first matching line is kept; splitting "model name : X" yields the label and "
        // X" with its leading space.
        return RunProcess("/bin/bash", "-c \"cat /proc/cpuinfo | grep 'model name' | head -1\"").Split(':');
    }

    private static string[] GetLinuxBaseboardSerial()
    {
        return RunProcess("/bin/bash", "-c \"sudo dmidecode -t baseboard | grep 'Serial Number' | head -1\"").Split(':');
    }

    private static string[] GetLinuxDiskSerial()
    {
        // Runs smartctl for each device lsblk reports as a disk and keeps the first serial line;
        // the pipeline relies on sudo being available without a prompt.
        return RunProcess("/bin/bash", "-c \"lsblk -i | grep disk | awk '{print $1}' | xargs -I{} sudo smartctl -i /dev/{} | grep 'Serial Number' | head -1\"").Split(':');
    }

    private static string[] GetLinuxVideoController()
    {
        return RunProcess("/bin/bash", "-c \"lspci | grep VGA | head -1\"").Split(':');
    }
}
