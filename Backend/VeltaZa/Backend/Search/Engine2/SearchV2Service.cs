using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Antlr4.Runtime;
using Lucene.Net.QueryParsers.Classic;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.QueryLanguage;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Runs a file search (SearchV2Service): the texts of the query go to the engines it asks (the lexical index over name, path
/// and content, or the file-name search over name and path), the hits are kept to the folders and extensions it asks for,
/// and one page of them comes back as file results. A text in the query language (operators, wildcards) or a regex item
/// is matched by its compiled query (QueryCompiler) over the file's name, path and text. The search controller's checks
/// run first: content search is refused once the subscription kept on this machine has expired, and a trial answers 50
/// content or keyword searches.
/// </summary>
internal class SearchV2Service
{
    private const int DefaultTakeCount = 20;
    private const int MatchCandidates = 1000;
    private const string MatchAll = "*:*";
    private const string TrialSubscriptionType = "Free";
    private static readonly string[] NameFields = { "Name", "Path" };

    private static int s_searchCount;

    private readonly IServiceProvider _serviceProvider;

    public SearchV2Service(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task<IPagedResult<FileSearchResultEntry>> SearchV2Async(PagedQuery query)
    {
        var skip = Math.Max(0, query.Pagination?.SkipCount ?? 0);
        var take = query.Pagination?.TakeCount > 0 ? query.Pagination.TakeCount : DefaultTakeCount;
        var pagination = new Priravio.Collections.Pagination.Pagination(skip, take);

        var items = query.QueryTextGroup?.Items?
            .Where(item => !string.IsNullOrWhiteSpace(item?.Text))
            .ToArray();
        var content = AsksLexical(query.SearchEngineSources);
        if (items == null || items.Length == 0 || !content && !AsksFileName(query.SearchEngineSources))
        {
            return new PaginatedResult<FileSearchResultEntry>(pagination, 0, Array.Empty<FileSearchResultEntry>());
        }

        await CheckSubscriptionAsync(content);
        CheckTrial();

        var texts = new List<string>();
        var matchers = new List<Func<string, bool>>();
        foreach (var item in items)
        {
            texts.Add(await ReadItemAsync(item, matchers));
        }

        var filtered = HasFilters(query) || matchers.Count > 0;
        var candidates = filtered ? Math.Max(matchers.Count > 0 ? MatchCandidates : 200, skip + take + 200) : skip + take;
        var lexical = _serviceProvider.GetRequiredService<LexicalSearchService>();
        var response = await lexical.Search(new LexicalSearchRequest(new[] { string.Join(" AND ", texts.Select(text => "(" + text + ")")) }),
            new SearchRequestContext(candidates, content ? null : NameFields));
        var domain = response.Domains.Single().Domain;

        var hits = new List<LocalSearchHit>();
        foreach (var hit in domain.Hits.Where(hit => hit.Path != null && IsWanted(query, hit.Path)))
        {
            if (matchers.Count > 0)
            {
                var text = await ReadMatchTextAsync(hit.Path, content);
                if (!matchers.All(matcher => matcher(text)))
                {
                    continue;
                }
            }

            hits.Add(hit);
        }

        var total = filtered ? hits.Count : domain.TotalHits;
        var results = hits.Skip(skip).Take(take)
            .Select(hit => new FileSearchResultEntry(ReadFile(hit), null, content ? nameof(SearchEngineSource.Lexical) : nameof(SearchEngineSource.FileName), hit.Score))
            .ToArray();
        return new PaginatedResult<FileSearchResultEntry>(pagination, total, results);
    }

    /// <summary>
    /// The checks of a search that has no text (the search tree's visual subjects), as a content search's.
    /// </summary>
    internal async Task CheckContentSearchAsync()
    {
        await CheckSubscriptionAsync(true);
        CheckTrial();
    }

    /// <summary>
    /// Content search needs a subscription that has not expired (search by name still answers).
    /// </summary>
    private async Task CheckSubscriptionAsync(bool content)
    {
        var subscription = _serviceProvider.GetRequiredService<gh_eval_cz>().GetValidLicense().CurrentSubscription;
        var expired = subscription == null || await gh_eval_dw.IsSubscriptionExpiredAsync(subscription);
        if (expired && content)
        {
            throw new InvalidOperationException("此订阅已到期，内容搜索功不可用");
        }
    }

    /// <summary>
    /// While on trial, content and keyword searches are limited.
    /// </summary>
    private void CheckTrial()
    {
        var subscription = _serviceProvider.GetRequiredService<gh_eval_cz>().GetValidLicense().CurrentSubscription;
        if (subscription?.SubscriptionType == TrialSubscriptionType && UsageLimiter.Increment(ref s_searchCount, 50))
        {
            throw new InvalidOperationException(UsageLimiter.GetLimitMessage());
        }
    }

    /// <summary>
    /// The lexical query text of an item; an item in regex mode, or in the query language with operators or wildcards, adds
    /// its matcher, which the hits must pass.
    /// </summary>
    private async Task<string> ReadItemAsync(VeltaZa.FileSystem.Searching.SearchTextItem item, List<Func<string, bool>> matchers)
    {
        if (item.SearchMode.HasFlag(KeywordMatchOptions.Regex))
        {
            var regex = new Regex(item.Text, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            matchers.Add(regex.IsMatch);
            return MatchAll;
        }

        using var parsed = new ParsedQuery(item.Text);
        if (!parsed.IsValid || !IsLanguageQuery(parsed))
        {
            return item.Text;
        }

        using var compiled = await _serviceProvider.GetRequiredService<QueryCompiler>().CompileAsync(item.Text);
        if (compiled.Matcher == null)
        {
            return item.Text;
        }

        matchers.Add(compiled.Matcher.IsMatch);
        return CandidateText(parsed);
    }

    private static bool IsLanguageQuery(ParsedQuery parsed)
    {
        return parsed.GetTokens().Any(token => token.Type is gh_eval_agv.AND or gh_eval_agv.OR or gh_eval_agv.NOT
            or gh_eval_agv.LPAREN or gh_eval_agv.TERM_TRUNCATED);
    }

    /// <summary>
    /// The files the index answers for any word of the query that is not negated (all files when it has none); the matcher
    /// then decides.
    /// </summary>
    private static string CandidateText(ParsedQuery parsed)
    {
        var words = new List<string>();
        IToken previous = null;
        foreach (var token in parsed.GetTokens().Where(token => token.Type != gh_eval_agv.WS && token.Type != TokenConstants.EOF))
        {
            if (previous?.Type != gh_eval_agv.NOT)
            {
                if (token.Type is gh_eval_agv.TERM_NORMAL or gh_eval_agv.PHRASE)
                {
                    words.Add(QueryParserBase.Escape(token.Text.Trim('"')));
                }
                else if (token.Type == gh_eval_agv.TERM_TRUNCATED)
                {
                    words.Add(token.Text);
                }
            }

            previous = token;
        }

        return words.Count == 0 ? MatchAll : string.Join(" OR ", words);
    }

    private async Task<string> ReadMatchTextAsync(string path, bool content)
    {
        var text = Path.GetFileName(path) + "\n" + path;
        var info = new FileInfo(path);
        if (!content || !info.Exists)
        {
            return text;
        }

        var file = new SourceFile(info);
        if (file.FileType == FileType.Other)
        {
            return text; // as the index, which takes no text of these
        }

        try
        {
            var provider = _serviceProvider.GetRequiredService<DefaultFileContentProvider>();
            return text + "\n" + await provider.ReadTextAsync(new FileContentRequately(file));
        }
        catch (Exception)
        {
            return text;
        }
    }

    private static bool AsksLexical(SearchEngineSource[] sources)
    {
        if (sources == null || sources.Length == 0)
        {
            return true;
        }

        return sources.Any(source => source == SearchEngineSource.Default || source.HasFlag(SearchEngineSource.Lexical));
    }

    private static bool AsksFileName(SearchEngineSource[] sources)
    {
        return sources != null && sources.Any(source => source.HasFlag(SearchEngineSource.FileName));
    }

    private static bool HasFilters(PagedQuery query)
    {
        return query.AllowExtensions?.Length > 0 || query.DirectoryFilters?.Length > 0;
    }

    private static bool IsWanted(PagedQuery query, string path)
    {
        if (query.AllowExtensions?.Length > 0 && !new VeltaZa.Backend.FileSystem.Searching.AllowedExtensionSet(query.AllowExtensions).IsMatch(Path.GetExtension(path)))
        {
            return false;
        }

        if (query.DirectoryFilters?.Length > 0 && !query.DirectoryFilters.Any(filter => DirectoryPathHelper.IsInFilterDirectory(path, filter.Directory)))
        {
            return false;
        }

        return true;
    }

    private static IFileObject ReadFile(LocalSearchHit hit)
    {
        var info = new FileInfo(hit.Path);
        if (info.Exists)
        {
            return FileItemExtensions.FromFileSystemInfo(info, hit.Id, null);
        }

        return new FileItem
        {
            Id = hit.Id,
            Name = Path.GetFileName(hit.Path),
            Extension = Path.GetExtension(hit.Path),
            Directory = Path.GetDirectoryName(hit.Path),
            FileType = FileEntryType.File
        };
    }
}
