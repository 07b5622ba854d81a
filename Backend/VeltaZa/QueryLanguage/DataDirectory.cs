/*
 * Describes a versioned data directory. The constructor rejects a null path, uses it as both base
 * and root directory and stamps the current version. GetStoreDirectory then builds per-store paths
 * under the root.
 */
using System;
using System.IO;
using VeltaZa.Common;

namespace VeltaZa.QueryLanguage
{
    [System.Diagnostics.DebuggerDisplay("Name={BaseDirectory},Version={Version}")]
    internal class DataDirectory : IDataDirectory
    {
        public static readonly string CurrentVersion = "4.0";

        public string Version { get; set; }

        public DataDirectory(string baseDir)
        {
            SetBaseDirectory(baseDir ?? throw new ArgumentNullException("baseDir"));
            Version = CurrentVersion;
            SetRootDirectory(baseDir);
        }

        public string BaseDirectory { get; private set; }

        public void SetBaseDirectory(string value)
        {
            BaseDirectory = value;
        }

        public string RootDirectory { get; private set; }
        public void SetRootDirectory(string value)
        {
            RootDirectory = value;
        }

        public string GetStoreDirectory(string name, double value)
        {
            // Joins root, name and the value, formatted by StringExtensions.ToInvariantString,
            // using the platform path separator.
            return Path.Combine(RootDirectory, name, StringExtensions.ToInvariantString<double>(value));
        }
    }
}
