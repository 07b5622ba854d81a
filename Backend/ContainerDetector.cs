/// <summary>
/// Decides whether the process runs inside a container and caches that answer in a static nullable
/// flag. The checks run in order: an environment variable, then the cgroup list of process 1, then
/// the cgroup list of the current process, stopping at the first match. Both cgroup readers run
/// only on Linux and treat any read error as no match. A separate helper reads the PORT variable as
/// an optional integer.
/// </summary>
internal class ContainerDetector
{
    /// <summary>
    /// Null means not yet computed; once set, it is never reset for the life of the process.
    /// </summary>
    private static bool? cachedIsInContainer;

    public static bool IsRunningInContainer()
    {
        if (cachedIsInContainer.HasValue)
        {
            return cachedIsInContainer.Value;
        }
        // Short-circuit order means the cgroup files are read only when the environment variable
        // check fails.
        bool result = HasContainerEnvironmentVariable() || IsInitProcessInContainer() || IsOwnProcessInDockerCgroup();
        cachedIsInContainer = result;
        return result;
    }

    public static bool GetIsContainerEnv() => IsRunningInContainer();

    public static int? GetPortSetting()
    {
        // Gives null when PORT is unset or not a whole number, e.g. "8080" gives 8080 and "80a"
        // gives null.
        return int.TryParse(System.Environment.GetEnvironmentVariable("PORT"), out var port) ? port : null;
    }

    private static bool HasContainerEnvironmentVariable()
    {
        // Exact, case-sensitive match, so "True" or "1" count as not set.
        return System.Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER") == "true";
    }

    private static bool IsInitProcessInContainer()
    {
        if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
        {
            return false;
        }
        if (!System.IO.File.Exists("/proc/1/cgroup"))
        {
            return false;
        }
        try
        {
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader("/proc/1/cgroup"))
            {
                string text;
                while ((text = streamReader.ReadLine()) != null)
                {
                    // A match anywhere on the line counts, e.g. a path containing /kubepods/
                    // returns true.
                    if (text.Contains("docker") || text.Contains("kubepods"))
                    {
                        return true;
                    }
                    if (text.Contains("name=systemd"))
                    {
                        // Lines have the form id:controllers:path, so array[2] is the path; lines
                        // with fewer than three fields are skipped.
                        string[] array = text.Split(':', System.StringSplitOptions.None);
                        if (array.Length > 2 && array[2].Contains("docker"))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        catch
        {
        }
        // Reached when no line matched or when reading failed, since the empty catch swallows the
        // error.
        return false;
    }

    private static bool IsOwnProcessInDockerCgroup()
    {
        if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
        {
            return false;
        }
        try
        {
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader("/proc/self/cgroup"))
            {
                string text;
                while ((text = streamReader.ReadLine()) != null)
                {
                    // Only lines containing "cpu:cpu" or "memory:memory" are examined, and only
                    // for docker in the path field.
                    if (text.Contains("cpu:cpu") || text.Contains("memory:memory"))
                    {
                        string[] array = text.Split(':', System.StringSplitOptions.None);
                        if (array.Length > 2 && array[2].Contains("docker"))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        catch
        {
        }
        return false;
    }
}
