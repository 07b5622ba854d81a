/*
 * Holds the processing state of one directory together with the id of the source it belongs to.
 * Every constructor passes the state, or its raw fields, and a directory stack to the base class,
 * then sets SourceId. Constructors that take no explicit stack reuse the one exposed by the given
 * state or record.
 */
namespace VeltaZa.FileSystem
{
    internal class DirectoryProcessStateInfo : DirectoryProcessStateRecordBase, IDirectoryProcessStateRecord, IDirectoryProcessState, IRecordEntity
    {
        /// <summary>
        /// Chains through the constructor that takes a source id, a state and a stack, then sets Id
        /// from the original. That chained path only sets SourceId, so without this line Id would
        /// not be copied here.
        /// </summary>
        public DirectoryProcessStateInfo(DirectoryProcessStateInfo other)
            : this(other.SourceId, other, other.DirectoryStack)
        {
            Id = other.Id;
        }

        /// <summary>
        /// The cast is needed to reach DirectoryStack through IDirectoryProcessState. SourceId is
        /// then read from the record by the chained constructor.
        /// </summary>
        public DirectoryProcessStateInfo(IDirectoryProcessStateRecord record)
            : this(record, ((IDirectoryProcessState)record).DirectoryStack)
        { }

        public DirectoryProcessStateInfo(string sourceId, IDirectoryProcessState state)
            : base(state, state.DirectoryStack)
        {
            SourceId = sourceId;
        }

        public DirectoryProcessStateInfo(string sourceId, IDirectoryProcessState state, IFileCrawlerDirectoryStack directoryStack)
            : base(state, directoryStack)
        {
            SourceId = sourceId;
        }

        public DirectoryProcessStateInfo(IDirectoryProcessStateRecord record, IFileCrawlerDirectoryStack directoryStack)
            : base((IDirectoryProcessState)record, directoryStack)
        {
            SourceId = record.SourceId;
        }

        /// <summary>
        /// Id is passed to the base and also assigned here.
        /// </summary>
        public DirectoryProcessStateInfo(string id, string sourceId, string directory, IFileCrawlerDirectoryStack directoryStack, FileCrawlerDirectoryProcessStatus status)
            : base(id, directory, directoryStack, status)
        {
            Id = id;
            SourceId = sourceId;
        }

        public string SourceId { get; set; }
    }
}
