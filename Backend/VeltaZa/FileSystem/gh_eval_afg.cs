/*
 * Stores one run over a directory: the source id, the directory path, start and end times in UTC,
 * the last popped file and directory, and the live directory stack. Status is held by the
 * RecordEntity base. An explicit interface property lets IDirectoryProcessState callers read and
 * write that same base value. The stack is excluded from both System.Text.Json and Newtonsoft
 * serialization.
 */
using System;
using System.IO;
using System.Text.Json.Serialization;

namespace VeltaZa.FileSystem
{
    internal class DirectoryProcessStateRecord: RecordEntity<FileCrawlerDirectoryProcessStatus>, IDirectoryProcessStateRecord, IDirectoryProcessState, IRecordEntity
    {

        /// <summary>
        /// Status starts at the enum's default value. EndAtUtc and both LastPop fields stay null
        /// until they are set.
        /// </summary>
        public DirectoryProcessStateRecord(string id, string sourceId, string directory, DateTime beginAtUtc, IFileCrawlerDirectoryStack directoryList)
            : base(id, default(FileCrawlerDirectoryProcessStatus))
        {
            SourceId = sourceId;
            Directory = directory;
            DirectoryStack = directoryList;
            BeginAtUtc = beginAtUtc;
        }

        public DirectoryProcessStateRecord(IDirectoryProcessStateRecord record)
            : this(record, ((IDirectoryProcessState)record).DirectoryStack)
        { }


        /// <summary>
        /// Copies every field from another record and takes the stack separately. A null stack
        /// throws ArgumentNullException, and this includes the one-argument constructor when the
        /// source record has no stack. Id is assigned again after the base call.
        /// </summary>
        public DirectoryProcessStateRecord(IDirectoryProcessStateRecord record, IFileCrawlerDirectoryStack directoryList)
            : base((IRecordEntity)record, ((IDirectoryProcessState)record).Status)
        {
            Id = record.Id;
            Directory = ((IDirectoryProcessState)record).Directory;
            BeginAtUtc = record.BeginAtUtc;
            EndAtUtc = record.EndAtUtc;
            SourceId = record.SourceId;
            LastPopFile = ((IDirectoryProcessState)record).LastPopFile;
            LastPopDirectory = ((IDirectoryProcessState)record).LastPopDirectory;
            DirectoryStack = directoryList ?? 
                throw new ArgumentNullException(nameof(directoryList));
        }


        public string SourceId { get; set; }

        public string Directory { get; set; }

        public DateTime BeginAtUtc { get; set; }

        public DateTime? EndAtUtc { get; set; }

        public FileCrawlerFileDTO LastPopFile { get; set; }

        public string LastPopDirectory { get; set; }

        /// <summary>
        /// Both ignore attributes are needed so that neither serializer writes the stack.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public IFileCrawlerDirectoryStack DirectoryStack { get; set; }

        // Interface implementation properties
        FileCrawlerDirectoryProcessStatus IDirectoryProcessState.Status
        {
            // Explicit implementation so that the interface Status and the base Status are one
            // stored value.
            get => base.Status;
            set => base.Status = value;
        }
    }
}
