using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.ErrorHandling;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reloads the sources of tz_FileSystemSource into the <see cref="FileSystemSourceRegistry"/>; a source named by id must
/// have a row.
/// </summary>
internal class SearchSourceInternalService : ISearchSourceInternalService
{
    private readonly ISessionFactory _sessionFactory;
    private readonly FileSystemSourceRegistry _registry;
    private readonly ILogger<SearchSourceInternalService> _logger;

    public SearchSourceInternalService(ISessionFactory sessionFactory, FileSystemSourceRegistry registry, ILogger<SearchSourceInternalService> logger)
    {
        _sessionFactory = sessionFactory;
        _registry = registry;
        _logger = logger;
    }

    public void Reload(string? sourceId)
    {
        if (!string.IsNullOrEmpty(sourceId))
        {
            using var session = _sessionFactory.OpenSession();
            if (session.Get<FileSystemSource>(sourceId) == null)
            {
                throw new UserFriendlyException(string.Format("搜索库 '{0}' 不存在", sourceId));
            }
        }

        _logger.LogInformation("Reloading the sources (changed: {SourceId})", string.IsNullOrEmpty(sourceId) ? "all" : sourceId);
        _registry.LoadAsync().GetAwaiter().GetResult();
    }
}
