using System.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts;
using static Priravio.Core.Business.CoreTypes;

namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// Combines the startup settings inherited from IndexInfoBase with identity, volume, version
    /// and status fields, so one object satisfies both IIndexInfo and IIndex.
    /// </summary>
    [DebuggerDisplay("Id={Id}, Directory={Directory}, IndexVersion={IndexVersion}, IndexType={IndexType}, Status={Status}, IndexingOptions={IndexingOptions}, ContentResolveOptions={ContentResolveOptions}")]
    class IndexStartInfo : IndexInfoBase, IIndexInfo, IIndex
    {
        public string? Id { get; set; }

        public VolumeName? Volume { get; set; }

        public int IndexVersion { get; set; }

        public int SemanticIndexVersion { get; set; }

        public IndexStatus Status { get; set; }
    }
}
