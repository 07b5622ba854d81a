namespace Priravio.Globalization
{
    /// <summary>
    /// Provides the version information of the assembly.
    /// </summary>
    internal class VersionInfo
    {
        /// <summary>
        /// Const values are copied into each use site when compiled.
        /// </summary>
        internal const string Version = "6.6.0.0";
        internal const string FileVersion = "3.3.1.0";
    }
}
