using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using VeltaZa.Backend.Tasks;
using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>
/// The change scans kept in tz_FileSystemChangeScanState: a scan is written when it is registered (InProgress), dropped when it
/// ends, and marked Canceled when the stop cancels it. <see cref="OperationsStopOnCanceled"/> are the scans the last run left
/// unfinished (read once, before this run's scans), which the scan manager resumes at the start.
/// </summary>
internal class FileSystemChangeScanCenter : ITaskOperationCenter<FileSystemChangeScansState>
{
    private readonly ISessionFactory _sessionFactory;
    private readonly Lazy<FileSystemChangeScansState> _stopped;

    public FileSystemChangeScanCenter(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
        _stopped = new Lazy<FileSystemChangeScansState>(Load);
    }

    public FileSystemChangeScansState OperationsStopOnCanceled => _stopped.Value;

    public void Begin(FileSystemChangeScanRequest request)
    {
        _ = _stopped.Value;
        using var session = _sessionFactory.OpenStatelessSession();
        session.CreateSQLQuery("insert into \"tz_FileSystemChangeScanState\" (\"Id\", \"SourceId\", \"Directory\", \"Status\", \"BeginDate\") " +
                               "values (:id, :sourceId, :directory, :status, :beginDate)")
            .SetParameter("id", request.Id)
            .SetParameter("sourceId", request.Source.Id)
            .SetParameter("directory", request.Directory)
            .SetParameter("status", FileSystemChangeDetectStatus.InProgress.ToString())
            .SetParameter("beginDate", DateTime.UtcNow)
            .ExecuteUpdate();
    }

    /// <summary>A scan ended: completed (or failed) scans go, a cancelled one stays to be resumed.</summary>
    public void End(string id, FileSystemChangeDetectStatus status)
    {
        using var session = _sessionFactory.OpenStatelessSession();
        var query = status == FileSystemChangeDetectStatus.Canceled
            ? session.CreateSQLQuery("update \"tz_FileSystemChangeScanState\" set \"Status\" = :status, \"LastDetectTime\" = :now where \"Id\" = :id")
                .SetParameter("status", status.ToString()).SetParameter("now", DateTime.UtcNow)
            : session.CreateSQLQuery("delete from \"tz_FileSystemChangeScanState\" where \"Id\" = :id");
        query.SetParameter("id", id).ExecuteUpdate();
    }

    private FileSystemChangeScansState Load()
    {
        using var session = _sessionFactory.OpenStatelessSession();
        var rows = session.CreateSQLQuery("select \"Id\", \"SourceId\", \"Directory\" from \"tz_FileSystemChangeScanState\"").List<object[]>();
        var scans = rows.Select(row => new FileSystemChangeScanState { Id = (string)row[0], SourceId = (string)row[1], Directory = (string)row[2] });
        return new FileSystemChangeScansState { ChangeScans = scans.ToDictionary(x => x.Id, x => x) };
    }
}
