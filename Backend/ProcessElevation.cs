using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// Windows: whether the current process runs with an elevated token (UAC), read from the process token.
/// </summary>
internal static class ProcessElevation
{
    private const uint TokenQuery = 0x0008;
    private const int TokenElevation = 20;

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out int tokenInformation,
        int tokenInformationLength, out int returnLength);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool CloseHandle(IntPtr handle);

    /// <summary>
    /// True when the process token is elevated; throws when the token cannot be read.
    /// </summary>
    public static bool IsElevated()
    {
        using var process = Process.GetCurrentProcess();
        if (!OpenProcessToken(process.Handle, TokenQuery, out var token))
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }

        try
        {
            if (!GetTokenInformation(token, TokenElevation, out var elevation, sizeof(int), out _))
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            return elevation != 0;
        }
        finally
        {
            CloseHandle(token);
        }
    }
}
