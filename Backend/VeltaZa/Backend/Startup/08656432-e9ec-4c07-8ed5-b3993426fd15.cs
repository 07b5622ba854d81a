/*
 * Builds plugin objects from source records. CreateEntrySet maps each gh_eval_f7 through
 * CreateEntry, which pairs a descriptor built by CreateDescriptor from the source's eval_a with
 * its eval_b state.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.Startup
{
    internal static class PluginEntryFactory
    {
        public static PluginDescriptor CreateDescriptor(gh_eval_f5 source)
        {
            // Arguments go by position: eval_i is the name, eval_f require, eval_g provide, eval_h
            // priority and eval_a plugins.
            return new PluginDescriptor(source.eval_i(), source.eval_f(), source.eval_g(), source.eval_h(), source.eval_a());
        }

        public static PluginEntry CreateEntry(gh_eval_f7 source)
        {
            return new PluginEntry(CreateDescriptor(source.eval_a), source.eval_b);
        }

        public static PluginEntrySet CreateEntrySet(IEnumerable<gh_eval_f7> sources)
        {
            // ToArray runs the sequence once and keeps source order.
            return new PluginEntrySet(sources.Select(CreateEntry).ToArray());
        }
    }
}
