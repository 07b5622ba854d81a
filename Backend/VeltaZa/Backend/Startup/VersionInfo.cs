/*
 * Reads the executing assembly's version once, in the static constructor, and exposes it as a
 * string. If the assembly has no version, the literal "3.1.3" is used instead.
 */
using System.Reflection;

namespace VeltaZa.Backend.Startup
{
    internal class VersionInfo
    {
        private static readonly string currentVersion;

        static VersionInfo()
        {
            string version = Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            if (version == null)
            {
                version = "3.1.3";
            }
            currentVersion = version;
        }

        public static string Version
        {
            get { return currentVersion; }
        }
    }
}
