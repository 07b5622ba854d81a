/*
 * Wraps an array of plugin entries in a holder whose constructor and Entries setter store the
 * given reference as is, with no null check.
 */
using System.Collections.Concurrent;

namespace VeltaZa.Backend.Startup
{
    internal class PluginEntrySet
    {
        private PluginEntry[] points;

        public PluginEntrySet(PluginEntry[] entries)
        {
            Entries = entries;
        }

        public PluginEntry[] Entries
        {
            get => points;
            set => points = value;
        }
    }
}
