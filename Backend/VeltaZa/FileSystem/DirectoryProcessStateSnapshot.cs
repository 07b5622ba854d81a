/*
 * Adds a Copy method to the source-bound directory state. Its constructors forward unchanged to
 * the matching DirectoryProcessStateInfo constructors.
 */
namespace VeltaZa.FileSystem
{
    internal class DirectoryProcessStateSnapshot : DirectoryProcessStateInfo
    {
        public DirectoryProcessStateSnapshot(DirectoryProcessStateSnapshot other)
            : base(other)
        { }

        /// <summary>
        /// Goes through the copy constructor, so Id, SourceId, the state fields and the same
        /// DirectoryStack reference are passed to the new instance. Whether the stack is cloned is
        /// decided by the base constructor.
        /// </summary>
        public DirectoryProcessStateSnapshot Copy()
        {
            return new DirectoryProcessStateSnapshot(this);
        }

        public DirectoryProcessStateSnapshot(IDirectoryProcessStateRecord record)
            : base(record)
        { }

        public DirectoryProcessStateSnapshot(IDirectoryProcessStateRecord record, IFileCrawlerDirectoryStack directoryStack)
            : base(record, directoryStack)
        { }

        /// <summary>
        /// Passes state.DirectoryStack explicitly, which makes this equivalent to the two-argument
        /// base constructor.
        /// </summary>
        public DirectoryProcessStateSnapshot(string sourceId, IDirectoryProcessState state)
            : base(sourceId, state, state.DirectoryStack)
        { }

        public DirectoryProcessStateSnapshot(string sourceId, IDirectoryProcessState state, IFileCrawlerDirectoryStack directoryStack)
            : base(sourceId, state, directoryStack)
        { }

        public DirectoryProcessStateSnapshot(string id, string sourceId, string directory, IFileCrawlerDirectoryStack directoryStack, FileCrawlerDirectoryProcessStatus status)
            : base(id, sourceId, directory, directoryStack, status)
        { }
    }
}
