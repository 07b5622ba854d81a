/*
 * Holds two version strings as internal constants.
 */
namespace Priravio.Logging.NLog
{
    internal class VersionInfo
    {
        internal const string MainVersion = "6.6.0.0";
        internal const string SubVersion = "3.3.1.0";
    }
}
