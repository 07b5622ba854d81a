/*
 * Pairs an assembly with a directory; AddGlobalization passes an array of these to
 * CultureManager.LoadCoreCulturesAsync.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Priravio.Globalization;

/// <summary>
/// Shows both values in the debugger's variable view.
/// </summary>
[DebuggerDisplay("EntryAssembly = {Assembly},Directory = {Directory}")]
internal class LocalizerFactoryExtension
{
	public LocalizerFactoryExtension(Assembly assembly, DirectoryInfo directory)
	{
		Assembly = assembly;
		Directory = directory;
	}

	public Assembly Assembly { get; set; }

	public DirectoryInfo Directory { get; set; }
}
