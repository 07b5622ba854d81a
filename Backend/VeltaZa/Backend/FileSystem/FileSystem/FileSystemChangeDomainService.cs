/*
 * Keeps the repositories, sessions, units of work, path-rule matcher and id generator that
 * file-system change handling relies on, and offers small helpers around them. Stored
 * FileSystemChange records are turned into FileChange values by re-reading the path on disk, or
 * cancelled by logging the reason and saving the cancelled state through the change repository.
 * Change actions are built with a freshly generated id that points back to the owning change. The
 * session that a SessionAccessor wraps is used to check how many entities the current NHibernate
 * session is tracking.
 */
using System;
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.FileSystem.Entity;
using VeltaZa.Backend.FileSystem.Utils;

namespace VeltaZa.Backend.FileSystem.FileSystem
{
    /// <summary>
    /// Represents the domain service responsible for managing file system change operations.
    /// </summary>
    internal partial class FileSystemChangeDomainService : IDisposable
    {
        /// <summary>
        /// 用于记录日志的日志记录器
        /// </summary>
        private readonly ILogger<FileSystemChangeDomainService> _logger;

        /// <summary>
        /// 文件系统变更记录的存储库
        /// </summary>
        private readonly IRepository<FileSystemChange> _changeRepository;

        /// <summary>
        /// 文件系统变更操作的存储库
        /// </summary>
        private readonly IRepository<FileSystemChangeAction> _actionRepository;

        private readonly IFileSystemManager _fileSystemManager;
        private IPathRuleService _pathRuleService;
        private readonly IChangeActionCleaner _changeActionCleaner;
        private readonly IPathRuleMatcher _pathRuleMatcher;

        /// <summary>
        /// 会话对象，用于数据库访问
        /// </summary>
        private readonly ISession _session;

        /// <summary>
        /// 会话工厂
        /// </summary>
        private readonly ISessionFactory _sessionFactory;

        private readonly IChangeActionIdGenerator _idGenerator;
        private readonly IRepository<FileSystemChange> _selectRepository;
        private IFileSystemTagManager _fileSystemTagManager;
        private IUnitOfWork _selectUnitOfWork;
        private SessionAccessor _sessionAccessor;
        private static long ChangeVersionCounter = 0;
        /// <summary>
        /// Because nameof is used, the constant's value is exactly its own identifier text, so the
        /// name and the string can't drift apart.
        /// </summary>
        public const string IllegalChangeStateTooManyChangeAction =
            nameof(IllegalChangeStateTooManyChangeAction);
        private const int ChangeActionCheckCount = 100;
        private const int ChangeActionLimitCount = 200;
        private IUnitOfWork _unitOfWork;
        private static readonly Expression<Func<FileSystemChange, bool>> UnProcessedFilter;
        private bool _disposed;
        [NonSerialized] private string _lastMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemChangeDomainService"/> class.
        /// </summary>
        /// <param name="logger">The logger instance for logging purposes.</param>
        /// <param name="changeRepository">The repository for managing <see cref="FileSystemChange"/> entities.</param>
        /// <param name="actionRepository">The repository for managing <see cref="FileSystemChangeAction"/> entities.</param>
        /// <param name="pathRuleService">The service for managing path rules.</param>
        /// <param name="pathRuleMatcher">The service for matching paths against path rules.</param>
        /// <param name="fileSystemManager">The file system manager.</param>
        /// <param name="session">The database session.</param>
        /// <param name="changeActionCleaner">The service for cleaning up change actions.</param>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="idGenerator">The generator for change action ids.</param>
        /// <param name="selectRepository">The repository for selecting file system changes.</param>
        /// <param name="fileSystemTagManager">The manager for file system tags.</param>
        /// <param name="selectUnitOfWork">The unit of work used for selecting.</param>
        /// <param name="sessionFactory">The factory for creating database sessions.</param>
        public FileSystemChangeDomainService(ILogger<FileSystemChangeDomainService> logger,
            IRepository<FileSystemChange> changeRepository,
            IRepository<FileSystemChangeAction> actionRepository,
            IPathRuleService pathRuleService,
            IPathRuleMatcher pathRuleMatcher,
            IFileSystemManager fileSystemManager,
            ISession session,
            IChangeActionCleaner changeActionCleaner,
            IUnitOfWork unitOfWork,
            IChangeActionIdGenerator idGenerator,
            IRepository<FileSystemChange> selectRepository,
            IFileSystemTagManager fileSystemTagManager,
            IUnitOfWork selectUnitOfWork,
            ISessionFactory sessionFactory)
        {
            _logger = logger;
            _changeRepository = changeRepository;
            _actionRepository = actionRepository;
            _pathRuleService = pathRuleService;
            _pathRuleMatcher = pathRuleMatcher;
            _fileSystemManager = fileSystemManager;
            _session = session;
            // The injected session is first passed through SessionHelper.Unwrap, and the result is
            // held in a SessionAccessor that CheckContext later uses to reach the session
            // implementation and its statistics.
            _sessionAccessor = new SessionAccessor(SessionHelper.Unwrap(session));
            _changeActionCleaner = changeActionCleaner;
            _unitOfWork = unitOfWork;
            _idGenerator = idGenerator;
            _selectRepository = selectRepository;
            _fileSystemTagManager = fileSystemTagManager;
            _selectUnitOfWork = selectUnitOfWork;
            _sessionFactory = sessionFactory;
        }

        /// <summary>
        /// Logs why the change is dropped, together with its type and both paths, then marks the
        /// entity cancelled and hands it to the change repository as an update.
        /// </summary>
        private void CancelChange(FileSystemChange change, string reason = null)
        {
            _logger.LogInformation(
                "ChangeCancelled {Reason} ChangeType:{ChangeType} Path:{Path}, NewPath:{NewPath}",
                reason,
                change.ChangeType,
                change.Path,
                change.NewPath);
            // The reason goes only to the log line above; MarkCancelled receives null, so the
            // reason is not passed to the entity.
            change.MarkCancelled(null);
            _changeRepository.Update(change);
        }

        /// <summary>
        /// Forwards to the shared path-rule matcher; this overload also passes the consumer kind,
        /// while the overload below matches on the change alone.
        /// </summary>
        public PathRuleMatch MatchPathRule(IPathChange change, UseBy useBy)
        {
            return _pathRuleMatcher.Match(change, useBy);
        }

        public PathRuleMatch MatchPathRule(IPathChange change)
        {
            return _pathRuleMatcher.Match(change);
        }

        /// <summary>
        /// Works out the version from the tag with FileVersionHelper and asserts that the action
        /// already carries that same version; nothing is assigned to the action.
        /// </summary>
        private static void AddLatestVersion(ChangeActionEntry changeAction, FileSystemTag fileSystemTag)
        {
            var newVersion = FileVersionHelper.GetFileVersion(fileSystemTag);
            Assertion.Assert(changeAction.FileVersion == newVersion);
        }

        private void LogBigDirectoryChangeEffectStart(FileSystemChange change, int effectCount)
        {
            _logger.LogInformation("[BigDirectoryChangeEffect.Start] '{Dir}' " +
                                   "ChangeType: {ChangeType}, " +
                                   "EffectCount: {EffectCount}",
                PathChangeExtensions.GetDirectory(change),
                change.ChangeType,
                effectCount);
        }

        /// <summary>
        /// When existsCount is omitted it stays null, so the progress line shows the effect count
        /// with no known total.
        /// </summary>
        private void LogBigDirectoryChangeEffectProgress(FileSystemChange change, int effectCount,
            int? existsCount = null)
        {
            _logger.LogInformation("[BigDirectoryChangeEffect.Progress] " +
                                   "'{Dir}' ChangeType: {ChangeType}, " +
                                   "EffectCount: {EffectCount} / {ExistsCount}",
                PathChangeExtensions.GetDirectory(change),
                change.ChangeType,
                effectCount,
                existsCount);
        }

        /// <summary>
        /// Builds an action with a new id from the generator, linked to the change through
        /// change.Id and taking its file type from the tag; the tag must not be null, since its
        /// FileType is read here.
        /// </summary>
        private FileSystemChangeAction ChangeOf(FileSystemChange change,
            FileSystemTag fileSystemTag,
            int processor,
            string source,
            string note = null)
        {
            return new FileSystemChangeAction(_idGenerator.NewId(), change.Id, fileSystemTag,
                fileSystemTag.FileType, processor, source, note);
        }

        /// <summary>
        /// Asserts that the session is not holding too many objects: both the number of entity
        /// entries in the persistence context and the entity count in the session statistics must
        /// stay below the limit, which defaults to 2100.
        /// </summary>
        private void CheckContext(int count = 2100)
        {
            var session = _sessionAccessor.GetSession();
            var contextEntries = session.GetSessionImplementation()
                .PersistenceContext
                .EntityEntries;
            var entityCount = session.GetStatistics().EntityCount;
            // Both counts are checked, so with the default limit, 2099 tracked entries passes,
            // while 2100 in either count fails the assertion.
            Assertion.Assert(contextEntries.Count < count && entityCount < count);
        }

        /// <summary>
        /// Turns a stored change into a FileChange for the given consumer and keeps the change's
        /// id, detector and both timestamps. The current disk state of the path is read once up
        /// front and is used only by the Created and Modified cases.
        /// </summary>
        public FileChange ToChange(FileSystemChange change, UseBy useBy)
        {
            var path = change.Path;
            var fileSystemInfo = FileSystemInfoHelper.Get(path);
            switch (change.ChangeType)
            {
                case ChangeType.Created:
                    // The property pattern is false when the helper returns null or the item no
                    // longer exists, and in that case only the path string is passed on instead of
                    // the file-system info.
                    return fileSystemInfo is { Exists: true }
                        ? FileChange.Created(change.Id, useBy, change.DetectBy, fileSystemInfo,
                            change.ChangeAtUtc, change.DetectAtUtc)
                        : FileChange.Created(change.Id, useBy, change.DetectBy, path,
                            change.ChangeAtUtc, change.DetectAtUtc);
                case ChangeType.Deleted:
                    // Deletions never look at the disk; the old path is passed on its own, with
                    // null in the argument that the other cases fill with file-system info.
                    return FileChange.Deleted(change.Id, useBy, change.DetectBy, change.Path, null,
                        change.ChangeAtUtc, change.DetectAtUtc);
                case ChangeType.Modified:
                    return fileSystemInfo is { Exists: true }
                        ? FileChange.Modified(change.Id, useBy, change.DetectBy, fileSystemInfo,
                            change.ChangeAtUtc, change.DetectAtUtc)
                        : FileChange.Modified(change.Id, useBy, change.DetectBy, change.Path,
                            change.ChangeAtUtc, change.DetectAtUtc);
                case ChangeType.Renamed:
                    // A rename needs its target path, because the info for the new location and
                    // the path rule are both worked out from it, the rule being matched on the old
                    // and new paths together.
                    Assertion.Assert(change.NewPath != null);
                    var newFileSystemInfo = FileSystemInfoHelper.Get(change.NewPath);
                    var pathRule = _pathRuleMatcher.Match(change.Path, change.NewPath);
                    return FileChange.Renamed(change.Id, useBy, pathRule, change.DetectBy,
                        change.Path, change.NewPath, newFileSystemInfo,
                        change.ChangeAtUtc, change.DetectAtUtc);
                default:
                    // Any ChangeType value other than the four handled cases is rejected here
                    // instead of producing a FileChange.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
