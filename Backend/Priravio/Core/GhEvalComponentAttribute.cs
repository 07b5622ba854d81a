using System;

namespace Priravio.Core
{
    /// <summary>
    /// Names where a setting record is stored: its module, its feature in the module, and the version of its form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GhEvalComponentAttribute : Attribute
    {
        public GhEvalComponentAttribute(string module, string feature, int version)
        {
            Module = module;
            Feature = feature;
            Version = version;
        }

        public string Module { get; }

        public string Feature { get; }

        public int Version { get; }
    }
}
