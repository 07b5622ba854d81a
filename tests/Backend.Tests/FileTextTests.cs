using System.Net;
using System.Text;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Ddd.AppService;
using Study.SearchEngine;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.FileSystem;
using VeltaZa.FileSystem.Searching;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The file text service (003 FileTextAppService, <c>api/app/file-text/*</c>): a file's text by its path, lines of a
/// file, and the parts of a file's text that a search matches, highlighted; the reader's and searcher's rules.
/// </summary>
public class FileTextTests
{
    private const string Text = "first line\n\nthe zanzibar budget report\nlast line\n";

    private static string NewFile(string name, string text)
    {
        var folder = Directory.CreateTempSubdirectory("file-text-").FullName;
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    private static FileTextReader Reader() => new(new DefaultFileContentProvider(NullLogger<DefaultFileContentProvider>.Instance));

    private static FileTextSearcher Searcher() => new(Reader(), new SearchEngineCore(new SynonymDictionary()));

    private static PagedQueryArgument Query(string path, string text, HighlighterSettings options = null) =>
        new(path, PagedQuery.Create(SearchTimeRange.Empty, text)) { FragmentOptions = options };

    [Fact]
    public async Task Running_program_serves_a_files_text_its_lines_and_its_highlighted_matches()
    {
        var path = NewFile("budget.txt", Text);
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));

            var text = await client.GetStringAsync("api/app/file-text/file-text-by-path?path=" + Uri.EscapeDataString(path));
            Assert.Equal("first line\r\nthe zanzibar budget report\r\nlast line", text);

            using var lines = new HttpRequestMessage(HttpMethod.Get, "api/app/file-text/file-texts")
            {
                Content = Json(new { path, start = 2, count = 1 })
            };
            using var linesResponse = await client.SendAsync(lines);
            Assert.Equal("[\"the zanzibar budget report\"]", await linesResponse.Content.ReadAsStringAsync());

            var search = new
            {
                path,
                smartDocument = new { fileId = path },
                fragmentOptions = new { preTags = "<em>", postTags = "</em>" },
                searchArgument = new { pagination = new { }, custom = new { queryTextGroup = new { items = new[] { new { text = "zanzibar" } } } } }
            };
            using var found = await client.PostAsync("api/app/file-text/search-file-text", Json(search));
            var body = await found.Content.ReadAsStringAsync();
            Assert.True(found.StatusCode == HttpStatusCode.OK, body);
            Assert.Contains("the <em>zanzibar</em> budget report", body);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(Path.GetDirectoryName(path), true);
        }
    }

    private static StringContent Json(object value) => new(JsonSerializer.Serialize(value), Encoding.UTF8, "application/json");

    [Fact]
    public async Task Reader_strips_empty_lines_unless_the_options_keep_them()
    {
        var path = NewFile("a.txt", Text);
        Assert.Equal("first line\r\nthe zanzibar budget report\r\nlast line", (await Reader().ReadTextAsync(path, ContentResolveOptions.Default)).Text);
        Assert.Equal("first line\r\n\r\nthe zanzibar budget report\r\nlast line",
            (await Reader().ReadTextAsync(path, new ContentResolveOptions { StripEmptyLines = false })).Text);
    }

    [Fact]
    public async Task Reader_has_no_text_for_a_missing_file_or_an_office_lock_file()
    {
        var path = NewFile("~$report.txt", Text);
        Assert.Null((await Reader().ReadTextAsync(path, ContentResolveOptions.Default)).Text);
        Assert.Null((await Reader().ReadTextAsync(Path.Combine(Path.GetDirectoryName(path), "gone.txt"), ContentResolveOptions.Default)).Text);
        Assert.Null((await Reader().ReadTextAsync(null, ContentResolveOptions.Default)).Text);
    }

    [Fact]
    public async Task Lines_are_taken_from_start_for_count_or_to_the_end()
    {
        var path = NewFile("a.txt", Text);
        Assert.Equal(new[] { "", "the zanzibar budget report" }, await Searcher().GetLinesAsync(new FileLinesRequest { Path = path, Start = 1, Count = 2 }));
        Assert.Equal(new[] { "last line" }, await Searcher().GetLinesAsync(new FileLinesRequest { Path = path, Start = 3 }));
        Assert.Empty(await Searcher().GetLinesAsync(new FileLinesRequest { Path = path + ".gone", Start = 0, Count = 1 }));
    }

    [Fact]
    public async Task Search_highlights_the_matches_with_the_fragment_tags_or_the_default_ones()
    {
        var path = NewFile("a.txt", Text);
        var tagged = await Searcher().SearchTextAsync(Query(path, "budget", new HighlighterSettings { PreTags = "[", PostTags = "]" }));
        Assert.Contains("zanzibar [budget] report", tagged);
        Assert.Contains("<B>budget</B>", await Searcher().SearchTextAsync(Query(path, "budget")));
    }

    [Fact]
    public async Task Search_answers_the_whole_text_without_a_match_and_null_without_a_file()
    {
        var path = NewFile("a.txt", Text);
        var whole = "first line\r\nthe zanzibar budget report\r\nlast line";
        Assert.Equal(whole, await Searcher().SearchTextAsync(Query(path, "platypus")));
        Assert.Equal(whole, await Searcher().SearchTextAsync(new PagedQueryArgument(path, new PagedQuery { QueryTextGroup = new SearchTextGroup() })));
        Assert.Null(await Searcher().SearchTextAsync(Query(path + ".gone", "budget")));
    }
}
