/*
 * Pairs a PluginDescriptor with a gh_eval_f6 state value. The constructor sets both, and either
 * can be replaced later through its setter.
 */
using System.Collections.Concurrent;
using VeltaZa.Backend.Startup.Abstractions;

namespace VeltaZa.Backend.Startup
{
    internal class PluginEntry
    {
        /// <summary>
        /// Backing field for Descriptor.
        /// </summary>
        private PluginDescriptor moduleProp;
        private gh_eval_f6 state;

        public PluginEntry(PluginDescriptor descriptor, gh_eval_f6 state)
        {
            Descriptor = descriptor;
            State = state;
        }

        public PluginDescriptor Descriptor
        {
            get => moduleProp;
            set => moduleProp = value;
        }

        public gh_eval_f6 State
        {
            get => state;
            set => state = value;
        }
    }
}
