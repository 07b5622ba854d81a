/*
 * Reports the running operating system by checking macOS first, then Windows.
 */
using System.Runtime.InteropServices;

namespace Priravio.Core.Helpers;

public class TypeSerializerHelper : ITypeSerializerHelper
{
    public virtual OSPlatform CurrentOsPlatformFlag()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OSPlatform.OSX;
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OSPlatform.Windows;
        // Every other platform, not only Linux itself, falls through to being reported as Linux.
        return OSPlatform.Linux;
    }
}
