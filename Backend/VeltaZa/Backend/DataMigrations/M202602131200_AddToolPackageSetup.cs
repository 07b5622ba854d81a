/*
 * Plain property-only record holding an id, version counters, a path and two UTC timestamps,
 * implementing three data interfaces.
 */
using System;
using Priravio.Data;

namespace VeltaZa.Backend.DataMigrations
{
    internal class ToolPackageSetupRecord : IEntity, IHasRowVersion, IToolPackageSetup
    {
        public string Id { get; set; }

        public int Version { get; set; }

        public int LatestVersion { get; set; }

        public int RowVersion { get; set; }

        /// <summary>
        /// Virtual, so subclasses may override it.
        /// </summary>
        public virtual string Path { get; set; }

        public DateTime CreatedAtUtc { get; set; }

        public DateTime SetupAtUtc { get; set; }
    }
}
