/*
 * Keeps the persisted state of one directory-processing run, whose identity, timestamps, last
 * popped file and directory, and pending directory stack are saved with NHibernate.
 * ProcessStateBase copies or builds that state, and ProcessState adds the status transitions and
 * progress updates. ProcessStateMap stores each ProcessState as one table row, with the directory
 * stack serialized as JSON.
 */
using System.Text.Json;
using NHibernate.Type;
using Priravio.Data.NHibernate;

namespace VeltaZa.Backend.FileSystem.Internal;

public enum ProcessStatus
{
    Finished = 10,
    Interrupt = 20,
    Processing = 30,
    Queued = 40,
    Failed = 50
}

public class ProcessStateBase : ProcessEntity<ProcessStatus>, IProcessState, IDirectoryProcessState, IProcessEntity
{
    public ProcessStateBase()
    {
    }

    /// <summary>
    /// Copies another state together with its own directory stack, so a source whose DirectoryStack
    /// is null makes the chained constructor throw.
    /// </summary>
    public ProcessStateBase(IProcessState state) : this(state, ((IDirectoryProcessState)state).DirectoryStack)
    {
    }

    public ProcessStateBase(IProcessState state, DirectoryList directoryList)
        : base((IProcessEntity)state, ((IDirectoryProcessState)state).Status)
    {
        Id = state.Id;
        Directory = ((IDirectoryProcessState)state).Directory;
        BeginAtUtc = state.BeginAtUtc;
        EndAtUtc = state.EndAtUtc;
        SourceId = state.SourceId;
        LastPopFile = ((IDirectoryProcessState)state).LastPopFile;
        LastPopDirectory = ((IDirectoryProcessState)state).LastPopDirectory;
        DirectoryStack = directoryList ?? throw new ArgumentNullException(nameof(directoryList));
    }

    /// <summary>
    /// Unlike the copying constructors, this one leaves BeginAtUtc at its default and does not
    /// reject a null directoryStack.
    /// </summary>
    public ProcessStateBase(string id, string sourceId, string directory, DirectoryList directoryStack, ProcessStatus status)
        : base(id, status)
    {
        Id = id;
        Directory = directory;
        SourceId = sourceId;
        DirectoryStack = directoryStack;
    }

    public string SourceId { get; set; }
    public string Directory { get; set; }
    public DateTime BeginAtUtc { get; set; }
    public DateTime? EndAtUtc { get; set; }
    public FileCursor? LastPopFile { get; set; }
    public string LastPopDirectory { get; set; }
    public DirectoryList DirectoryStack { get; set; }

    public void Start()
    {
        // Status is set before the begin time is passed through the guard.
        Status = ProcessStatus.Processing;
        BeginAtUtc = DateTimeGuard.EnsureUtc(BeginAtUtc, nameof(BeginAtUtc));
    }
}

public class ProcessState : ProcessStateBase
{
    public ProcessState()
    {
    }

    /// <summary>
    /// New runs start Queued unless a status is given.
    /// </summary>
    public ProcessState(string id, string sourceId, string directory, DirectoryList directoryStack, ProcessStatus status = ProcessStatus.Queued)
        : base(id, sourceId, directory, directoryStack, status)
    {
    }

    public ProcessState(IProcessState state) : base(state)
    {
    }

    public void Fail()
    {
        Status = ProcessStatus.Failed;
    }

    /// <summary>
    /// Takes counters, timestamps, stack and cursors from the source, but leaves Status, Id,
    /// SourceId and Directory unchanged; only Fail, Finish and Enqueue change the status.
    /// </summary>
    public void UpdateProgress(IDirectoryProcessState source)
    {
        DoneCount = source.DoneCount;
        IgnoreCount = source.IgnoreCount;
        FailCount = source.FailCount;
        RemainCount = source.RemainCount;
        TotalCount = source.TotalCount;
        BeginAtUtc = source.BeginAtUtc;
        EndAtUtc = source.EndAtUtc;
        DirectoryStack = source.DirectoryStack;
        LastPopDirectory = source.LastPopDirectory;
        LastPopFile = source.LastPopFile;
    }

    public void Finish()
    {
        Status = ProcessStatus.Finished;
    }

    public void Enqueue()
    {
        Status = ProcessStatus.Queued;
    }
}

public class ProcessStateMap : NhMap<ProcessState>
{
    public ProcessStateMap()
    {
        // Loads rows as full entities rather than lazy proxies.
        Not.LazyLoad();
        Table("tz_FileSystemDirectoryProcessState");
        Id(m => m.Id).Column("Id");
        Map(m => m.SourceId).Column("").Column("SourceId");
        Map(m => m.BeginAtUtc).Column("BeginAtUtc").CustomType<UtcDateTimeType>();
        Map(m => m.EndAtUtc).Column("EndAtUtc").CustomType<UtcDateTimeType>();
        Map(m => m.Directory).Column("Directory");
        Map(m => m.Status).Column("Status");
        Map(m => m.LastPopDirectory).Length(500).Column("LastPopDirectory");
        // The stack goes into one column as JSON through JsonType, not into a child table.
        Map(m => m.DirectoryStack).Column("DirectoryStack").CustomType<JsonType<DirectoryList>>();

        var jso = new JsonSerializerOptions();
        JsonType<DirectoryList>.Config(jso);
        jso.Converters.Add(new ImmutableStackJsonConverter<string>());
        jso.Converters.Add(new ProcessInfoImmutableStackJsonConverter());
    }
}
