/*
 * Answers whether a named plugin is enabled. On the first call it builds a name-to-flag dictionary
 * from the inherited AllPluginState, then caches it for every later call.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VeltaZa.Backend.Startup.Abstractions
{
    internal class PluginStateReader : gh_eval_bg5<AllPluginState>
    {
        private Dictionary<string, bool> enabledByName;

        public bool IsEnabled(string pluginName)
        {
            Dictionary<string, bool> dict = enabledByName;
            // Later calls reuse the cached dictionary, so the plugin list is read only on the
            // first call, even when it is null or empty.
            if (dict == null)
            {
                dict = new Dictionary<string, bool>();
                List<gh_eval_f8> plugins = base.eval_ap().Plugins;
                if (plugins != null && plugins.Count > 0)
                {
                    foreach (var plugin in plugins)
                    {
                        // A plugin counts as enabled when its eval_e8().eval_b equals
                        // gh_eval_f6.eval_c. For a duplicate name, the last item wins.
                        dict[plugin.a.eval_i()] = plugin.eval_e8().eval_b == gh_eval_f6.eval_c;
                    }
                }
                enabledByName = dict;
            }

            // Names not in the dictionary return false.
            return dict.TryGetValue(pluginName, out bool flag) && flag;
        }
    }
}
