/*
 * Holds plugin metadata: a name, optional require and provide strings, a float priority and an
 * optional string array. All values are set once in the constructor and exposed through read-only
 * properties.
 */
namespace VeltaZa.Backend.Startup
{
    internal class PluginDescriptor
    {
        private readonly string name;
        private readonly float priority;
        private readonly string provide;
        private readonly string require;
        private readonly string[] plugins;

        /// <summary>
        /// Only name must be given; omitted arguments leave require, provide and plugins null and
        /// priority 0.
        /// </summary>
        public PluginDescriptor(string name, string require = null, string provide = null, float priority = 0f,
            string[] plugins = null)
        {
            this.name = name;
            this.require = require;
            this.provide = provide;
            this.priority = priority;
            this.plugins = plugins;
        }

        public string Name => name;
        public float Priority => priority;
        public string Provide => provide;
        public string Require => require;
        public string[] Plugins => plugins;
    }
}
