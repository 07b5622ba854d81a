using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;

/// <summary>
/// Loads the ignore rules of tz_FileSystemIgnore into the filter rule store <see cref="gh_eval_a3d"/> when the program
/// starts (background task "FileSystemFilterLoad"), so that the watchers' ignore check leaves out what they exclude.
/// </summary>
internal sealed class FileSystemFilterRuleLoader : gh_eval_ob
{
    public const string LoadTaskId = "FileSystemFilterLoad";

    private readonly gh_eval_a3d _store;
    private readonly ISessionFactory _sessionFactory;
    private readonly ILogger<FileSystemFilterRuleLoader> _logger;

    public FileSystemFilterRuleLoader(gh_eval_a3d store, ISessionFactory sessionFactory, ILogger<FileSystemFilterRuleLoader> logger)
    {
        _store = store;
        _sessionFactory = sessionFactory;
        _logger = logger;
    }

    public async IAsyncEnumerable<gh_eval_be8> eval_lw(gh_eval_abb context, gh_eval_be0 options)
    {
        yield return new gh_eval_be7<gh_eval_v4>(LoadTaskId, gh_eval_bfp.eval_a("加载过滤规则"), async _ =>
        {
            await LoadAsync();
            return default;
        });
        await Task.CompletedTask;
    }

    /// <summary>Reads the rules and puts them into the store; returns how many there are.</summary>
    public async Task<int> LoadAsync()
    {
        List<gh_eval_a2w> rules;
        using (var session = _sessionFactory.OpenSession())
        {
            rules = await session.Query<gh_eval_a2w>().ToListAsync();
        }

        _store.ac(new gh_eval_a3b { Rules = rules.ToImmutableArray() });
        _logger.LogInformation("Loaded {RuleCount} filter rules from tz_FileSystemIgnore, {GlobalCount} for all sources",
            rules.Count, _store.eval_j()?.Length ?? 0);
        return rules.Count;
    }
}
