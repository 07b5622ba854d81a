/*
 * Plugin entry point that exposes PluginInfo and creates new PluginInstance objects.
 */
namespace VeltaZa;

interface IPluginEntry
{
	PluginInfo Info { get; }

	PluginInstance CreateInstance();
}
