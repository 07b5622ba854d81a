using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Castle.Windsor;
using DrasaTec.Backend.Application.Host;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Util;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.FileSystem.Searching;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa.Backend.Searching.Domain;
using VeltaZa.eval;
using VeltaZa.FileSystem.Searching;
using DirectoryFilter = VeltaZa.FileSystem.Searching.DirectoryFilter;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Searching files (api/app/search/search, SearchAppService): the query text goes through the searcher (gh_eval_apq) to the
/// lexical file index, and one page of file results comes back, kept to the extensions and folders asked for.
/// </summary>
public class SearchFilesTests
{
    private static Document FileDocument(string id, string path, string content) => new()
    {
        new StringField("Id", id, Field.Store.YES),
        new TextField("Name", Path.GetFileName(path), Field.Store.NO),
        new TextField("Path", path, Field.Store.YES),
        new TextField("Content", content, Field.Store.NO),
    };

    /// <summary>A small folder: two text files and a markdown file in a sub folder, each written to the index.</summary>
    private static string[] WriteFolder(string folder, IndexWriterHost index)
    {
        Directory.CreateDirectory(Path.Combine(folder, "notes"));
        var files = new[]
        {
            (Path.Combine(folder, "report.txt"), "the annual budget report"),
            (Path.Combine(folder, "draft.txt"), "a budget draft"),
            (Path.Combine(folder, "notes", "budget.md"), "budget notes for the meeting"),
        };
        for (var i = 0; i < files.Length; i++)
        {
            File.WriteAllText(files[i].Item1, files[i].Item2);
            index.Writer.AddDocument(FileDocument($"{i + 1}", files[i].Item1, files[i].Item2));
        }

        index.Writer.Commit();
        return files.Select(f => f.Item1).ToArray();
    }

    private static object Body(string text) => new
    {
        queryTextGroup = new { items = new[] { new { text } } },
        pagination = new { skipCount = 0, takeCount = 10 },
    };

    [Fact]
    public async Task Running_program_searches_a_small_indexed_folder()
    {
        var folder = Directory.CreateTempSubdirectory("search-files-").FullName;
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));
            var files = WriteFolder(folder, host.Services.GetRequiredService<IWindsorContainer>().Resolve<IndexWriterHost>());

            var response = await client.PostAsJsonAsync("api/app/search/search", Body("annual"));
            for (var i = 0; i < 60 && response.StatusCode != HttpStatusCode.OK; i++)
            {
                // the database may still be starting
                await Task.Delay(500);
                response = await client.PostAsJsonAsync("api/app/search/search", Body("annual"));
            }
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.StatusCode == HttpStatusCode.OK, body);

            using var result = JsonDocument.Parse(body);
            var hit = Assert.Single(result.RootElement.GetProperty("items").EnumerateArray());
            Assert.Equal(files[0], hit.GetProperty("path").GetString());
            Assert.Equal("report.txt", hit.GetProperty("name").GetString());
            Assert.Equal("1", hit.GetProperty("id").GetString());
            Assert.Equal("Lexical", hit.GetProperty("from").GetString());
            Assert.Equal(new FileInfo(files[0]).Length, hit.GetProperty("size").GetInt64());
            Assert.Equal(1, result.RootElement.GetProperty("pagination").GetProperty("total").GetInt32());

            body = await (await client.PostAsJsonAsync("api/app/search/search", Body("budget"))).Content.ReadAsStringAsync();
            using (var all = JsonDocument.Parse(body))
            {
                Assert.Equal(3, all.RootElement.GetProperty("items").GetArrayLength());
            }

            var list = await client.GetAsync("api/app/search/searchable-directory-list");
            Assert.Equal(HttpStatusCode.OK, list.StatusCode);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }

    private static async Task<(SearchV2Service Searcher, string[] Files, IDisposable Index, DirectoryInfo Folder)> Searcher()
    {
        var folder = Directory.CreateTempSubdirectory("search-files-");
        var engine = new SearchEngineCore(new SynonymDictionary());
        var index = new IndexWriterHost(new FileSystemIndexDirectory(new DirectoryInfo(Path.Combine(folder.FullName, "index"))));
        index.Open(new IndexWriterConfig(LuceneVersion.LUCENE_48, new DictionaryAnalyzer(engine.Segmenter)));
        var files = WriteFolder(Path.Combine(folder.FullName, "docs"), index);
        var services = new ServiceCollection()
            .AddSingleton(new VeltaZa.Backend.asset.lucene_n.LexicalSearchService(new VeltaZa.Backend.asset.lucene_n.LocalSearchService(index, engine)))
            .AddSingleton(new gh_eval_cz(null!, new ChangeDetectionTests.TestSubscriptions { Type = "Pro" }))
            .BuildServiceProvider();
        await Task.CompletedTask;
        return (new SearchV2Service(services), files, index, folder);
    }

    private static PagedQuery Query(string text, int skip = 0, int take = 10) =>
        new(new SearchTextGroup([new SearchTextItem(text, default)]), new Pagination(skip, take));

    [Fact]
    public async Task Hits_are_kept_to_the_extensions_and_folders_asked_for()
    {
        var (searcher, files, index, folder) = await Searcher();
        using var _ = index;
        try
        {
            var query = Query("budget");
            query.AllowExtensions = [".md"];
            Assert.Equal([files[2]], (await searcher.SearchV2Async(query)).Items.Select(x => x.Path));

            query = Query("budget");
            query.DirectoryFilters = [new DirectoryFilter { Directory = Path.GetDirectoryName(files[0]) + "/" }];
            query.AllowExtensions = [".TXT"];
            var page = await searcher.SearchV2Async(query);
            Assert.Equal(files.Take(2).Order(), page.Items.Select(x => x.Path).Order());
            Assert.Equal(2, page.Pagination.Total);

            query = Query("budget");
            query.DirectoryFilters = [new DirectoryFilter { Directory = Path.Combine(Path.GetDirectoryName(files[0])!, "not") }];
            Assert.Empty((await searcher.SearchV2Async(query)).Items);
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public async Task Pages_skip_and_take_and_a_query_without_text_or_lexical_engine_finds_nothing()
    {
        var (searcher, files, index, folder) = await Searcher();
        using var _ = index;
        try
        {
            var first = await searcher.SearchV2Async(Query("budget", 0, 2));
            var second = await searcher.SearchV2Async(Query("budget", 2, 2));
            Assert.Equal(2, first.Items.Count);
            Assert.Single(second.Items);
            Assert.Equal(3, first.Pagination.Total);
            Assert.Equal(files.Order(), first.Items.Concat(second.Items).Select(x => x.Path).Order());

            var noPagination = Query("budget");
            noPagination.Pagination = null;
            Assert.Equal(20, (await searcher.SearchV2Async(noPagination)).Pagination.TakeCount);

            Assert.Empty((await searcher.SearchV2Async(Query("  "))).Items);
            var otherEngine = Query("budget");
            otherEngine.SearchEngineSources = [(SearchEngineSource)4];
            Assert.Empty((await searcher.SearchV2Async(otherEngine)).Items);
            otherEngine.SearchEngineSources = [SearchEngineSource.Default];
            Assert.Equal(3, (await searcher.SearchV2Async(otherEngine)).Items.Count);
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void A_file_that_left_the_disk_after_indexing_is_still_a_result_without_times()
    {
        var hit = new VeltaZa.Backend.asset.lucene_n.LocalSearchHit("7", "/gone/away/memo.txt", 1.5f);
        var result = new VeltaZa.FileSearchResultEntry(new VeltaZa.FileItem { Id = hit.Id, Name = "memo.txt", Extension = ".txt", Directory = "/gone/away" }, null, "Lexical", hit.Score);

        Assert.Equal("/gone/away/memo.txt", result.Path);
        Assert.Equal("7", result.Id);
        Assert.Equal(default, result.LastWriteAtUtc);
        Assert.Null(VeltaZa.FileItemExtensions.b(new VeltaZa.FileItem()));
    }

    [Theory]
    [InlineData("/data/docs/a.txt", "/data/docs", true)]
    [InlineData("/data/docs", "/data/docs/", true)]
    [InlineData("/data/docsX/a.txt", "/data/docs", false)]
    [InlineData("/data/doc", "/data/docs", false)]
    [InlineData("/data/a.txt", "/", true)]
    [InlineData("/data/a.txt", "", false)]
    public void A_path_is_within_a_folder_only_at_a_separator(string path, string folder, bool within)
    {
        Assert.Equal(within, DirectoryPathHelper.IsInDirectory(path, folder));
        Assert.Equal(within, DirectoryPathHelper.IsInFilterDirectory(path, folder));
    }

    [Fact]
    public void Search_arguments_carry_the_criteria_the_texts_and_their_time_range()
    {
        var dto = new FileSearchParams(new SearchTextGroup([new SearchTextItem("budget", default)]))
        {
            QueryTextGroup = new SearchTextGroup([new SearchTextItem("budget", default), new SearchTextItem("report", default, SearchTimeRange.Day)]),
            AllowExtensions = [".txt"],
            Pagination = new Pagination(5, 5),
        };

        var paged = new PagedQuery(dto, dto.Pagination) { WaitAll = true };
        Assert.Same(dto.QueryTextGroup, paged.QueryTextGroup);
        Assert.Equal([".txt"], paged.AllowExtensions);
        Assert.Equal(5, paged.Pagination.SkipCount);
        Assert.Equal(SearchTimeRange.Day, dto.GetQueryText());
        Assert.Equal(SearchTimeRange.Empty, new FileSearchParams { QueryTextGroup = null! }.GetQueryText());

        var custom = CustomQuery.Create(SearchTimeRange.Day, "memo");
        Assert.Equal(SearchTimeRange.Day, custom.GetTimeRange());
        var fromCustom = PagedQuery.From(custom);
        Assert.Equal("memo", Assert.Single(fromCustom.QueryTextGroup.Items).Text);
        Assert.Equal("memo", Assert.Single(PagedQuery.Create(SearchTimeRange.Empty, "memo").QueryTextGroup.Items).Text);
    }
}
