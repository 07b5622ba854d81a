/*
 * Reads the file version resource of the assembly containing this class once, in the static
 * constructor, and hands it out; GetFileVersion falls back to "0.0.0" when no file version is set.
 */
using System.Diagnostics;
using System.Reflection;

internal class AssemblyVersionInfo
{
	private static Assembly _assembly;

	private static FileVersionInfo _versionInfo;

	public static FileVersionInfo GetFileVersionInfo()
	{
		return _versionInfo;
	}

	public static string GetFileVersion()
	{
		return _versionInfo.FileVersion ?? "0.0.0";
	}

	static AssemblyVersionInfo()
	{
		_assembly = typeof(AssemblyVersionInfo).Assembly;
		_versionInfo = FileVersionInfo.GetVersionInfo(_assembly.Location);
	}
}
