/*
 * Returns the file version stored in the file an assembly was loaded from, rather than its
 * assembly version.
 */
using System.Diagnostics;
using System.Reflection;

namespace Priravio.Toolkit.Core.Help;

public static class Version
{
    public static string GetVersionNumber(this Assembly assembly)
    {
        return FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
    }
}
