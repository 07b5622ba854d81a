/*
 * Record carrying the gh_eval_f8 list that PluginStateReader reads to decide which plugins are
 * enabled.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using VeltaZa.Backend.Startup.Abstractions;

namespace VeltaZa.Backend.Startup
{
    internal record AllPluginState
    {
        public List<gh_eval_f8> Plugins { get; set; }
    }
}
