/*
 * Holds a directory path fixed at construction and returns it unchanged as Directory.
 */
using Priravio.Extensions;

internal class ExtensionEnvironment<T>(string directory) : IExtensionEnvironment<T>, IExtensionEnvironment
{
	public string Directory => directory;
}
