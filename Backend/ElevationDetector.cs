/// <summary>
/// Reports whether the process runs with administrator or root rights, computing the answer once
/// and caching it. On Windows it calls ProcessElevation.IsElevated, and if that throws it falls
/// back to checking membership of the built-in Administrators role. On Linux and macOS an effective
/// user id of zero counts as elevated, and other platforms count as not elevated.
/// IsElevatedOnWindows skips both the cache and the fallback and returns false on errors.
/// </summary>
internal static class ElevationDetector
{

    private static bool? cachedIsElevated;

    /// <summary>
    /// Bound to libc, and only called on Linux or macOS, so other platforms never need to load it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "geteuid")]
    private static extern uint geteuid();

    public static bool IsElevated()
    {
        if (cachedIsElevated.HasValue)
        {
            return cachedIsElevated.Value;
        }
        bool flag = DetectElevation();
        cachedIsElevated = flag;
        return flag;
    }

    private static bool DetectElevation()
    {
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
            try
            {
                return ProcessElevation.IsElevated();
            }
            catch (System.Exception)
            {
                // Disposing the identity releases its token once the role check is done.
                using (System.Security.Principal.WindowsIdentity current = System.Security.Principal.WindowsIdentity.GetCurrent())
                {
                    return new System.Security.Principal.WindowsPrincipal(current).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
                }
            }
        }
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux)
            || System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
        {
            return GetEffectiveUserId() == 0;
        }
        return false;
    }

    private static int GetEffectiveUserId()
    {
        // Root is 0, so the cast from uint leaves the zero comparison unaffected.
        return (int)geteuid();
    }

    public static bool IsElevatedOnWindows()
    {
        try
        {
            if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                return false;
            }
            return ProcessElevation.IsElevated();
        }
        catch (System.Exception)
        {
            return false;
        }
    }
}
