using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Castle.Windsor;
using DrasaTec.Backend.Application.Host;
using Lucene.Net.Documents;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa.eval;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// File search over HTTP (api/search, 010 SearchController over ISearchResourceService and the searcher gh_eval_apq): the
/// query language and regex items, name-only search, and the search controller's subscription and trial checks.
/// </summary>
public class SearchControllerTests
{
    internal static async Task<(IHost Host, HttpClient Client)> StartAsync()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));
        return (host, new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") });
    }

    internal static async Task<(HttpStatusCode Status, JsonElement Body)> Post(HttpClient client, string route, object input)
    {
        using var response = await client.PostAsJsonAsync(route, input);
        var text = await response.Content.ReadAsStringAsync();
        return (response.StatusCode, text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone());
    }

    internal static string[] Names(JsonElement hits) => hits.EnumerateArray().Select(hit => hit.GetProperty("name").GetString()!).Order().ToArray();

    [Fact]
    public async Task Running_program_searches_an_added_folder_in_the_query_language()
    {
        var folder = Directory.CreateTempSubdirectory("search-api-").FullName;
        File.WriteAllText(Path.Combine(folder, "walrus.txt"), "notes on the arctic walrus");
        File.WriteAllText(Path.Combine(folder, "giraffe.txt"), "a tall giraffe eats leaves");
        File.WriteAllText(Path.Combine(folder, "zebra.txt"), "the zebra has stripes");
        var (host, client) = await StartAsync();
        try
        {
            var (status, body) = await Post(client, "api/search-sources/add", new { path = folder });
            for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
            {
                await Task.Delay(500); // the database may still be starting
                (status, body) = await Post(client, "api/search-sources/add", new { path = folder });
            }
            Assert.True(status == HttpStatusCode.OK, body.ToString());

            // lowercase "or" is an operator of the query language
            (status, body) = await Post(client, "api/search/search", new { query = "walrus or giraffe" });
            for (var i = 0; i < 60 && (status != HttpStatusCode.OK || body.GetArrayLength() < 2); i++)
            {
                await Task.Delay(500); // the folder's setup writes the index
                (status, body) = await Post(client, "api/search/search", new { query = "walrus or giraffe" });
            }
            Assert.Equal(["giraffe.txt", "walrus.txt"], Names(body));
            Assert.Equal(Path.Combine(folder, "walrus.txt"), body.EnumerateArray().Single(hit => hit.GetProperty("name").GetString() == "walrus.txt").GetProperty("path").GetString());

            (_, body) = await Post(client, "api/search/search", new { query = "stripes or leaves and not tall" });
            Assert.Equal(["zebra.txt"], Names(body));
            (_, body) = await Post(client, "api/search/search", new { query = "gir*" });
            Assert.Equal(["giraffe.txt"], Names(body));

            // a regex item, over names and text
            (_, body) = await Post(client, "api/search/search", new { query = @"^(walrus|zebra)\.", searchMode = "Regex" });
            Assert.Equal(["walrus.txt", "zebra.txt"], Names(body));

            // name search does not look into the content
            (_, body) = await Post(client, "api/search/search", new { query = "zebra", searchContent = false });
            Assert.Equal("FileName", Assert.Single(body.EnumerateArray()).GetProperty("from").GetString());
            (_, body) = await Post(client, "api/search/search", new { query = "stripes", searchContent = false });
            Assert.Empty(body.EnumerateArray());

            // OCR semantic search has no engine: the call runs without it and says so
            (status, body) = await Post(client, "api/search/parse-search-call", new { query = "walrus", useOcr = true });
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("OcrUnavailable", body.GetProperty("issueCode").GetString());
            Assert.False(body.GetProperty("input").GetProperty("useOcr").GetBoolean());

            (status, _) = await Post(client, "api/search/search", new { query = "walrus", searchMode = "NoSuchMode" });
            Assert.Equal(HttpStatusCode.BadRequest, status);
        }
        finally
        {
            await host.StopAsync();
            host.Dispose();
            Directory.Delete(folder, true);
        }
    }
}

/// <summary>
/// The search controller's licence checks through the running program: they change the subscription kept on this machine
/// and the trial count, so they run alone.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class SearchLicenceTests
{
    private static void Index(IHost host, params (string Name, string Content)[] files)
    {
        var folder = Directory.CreateTempSubdirectory("search-licence-").FullName;
        var index = host.Services.GetRequiredService<IWindsorContainer>().Resolve<IndexWriterHost>();
        foreach (var (name, content) in files)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            index.Writer.AddDocument(new Document
            {
                new StringField("Id", path, Field.Store.YES),
                new TextField("Name", name, Field.Store.NO),
                new TextField("Path", path, Field.Store.YES),
                new TextField("Content", content, Field.Store.NO),
            });
        }

        index.Writer.Commit();
    }

    private static async Task<(HttpStatusCode Status, JsonElement Body)> Search(HttpClient client, object input)
    {
        var (status, body) = await SearchControllerTests.Post(client, "api/search/search", input);
        for (var i = 0; i < 60 && status == HttpStatusCode.InternalServerError; i++)
        {
            await Task.Delay(500); // the database may still be starting
            (status, body) = await SearchControllerTests.Post(client, "api/search/search", input);
        }
        return (status, body);
    }

    [Fact]
    public async Task Content_search_is_refused_once_the_kept_subscription_has_expired_and_name_search_still_answers()
    {
        var (host, client) = await SearchControllerTests.StartAsync();
        var store = host.Services.GetRequiredService<ISubscriptionStore>();
        await store.InitializeAsync(null!);
        var kept = store.GetSubscription();
        try
        {
            Index(host, ("walrus.txt", "the arctic walrus"));
            store.SetSubscription(new API.Query.DataModels.Subscription(kept.Id, null, "Pro", kept.StartDateUtc, DateTime.UtcNow.AddMinutes(-1), null));

            var (status, body) = await Search(client, new { query = "arctic" });
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Equal("此订阅已到期，内容搜索功不可用", body.GetProperty("message").GetString());

            (status, body) = await Search(client, new { query = "walrus", searchContent = false });
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(["walrus.txt"], SearchControllerTests.Names(body));
        }
        finally
        {
            store.SetSubscription(kept);
            await host.StopAsync();
            host.Dispose();
        }
    }

    [Fact]
    public async Task During_the_trial_the_51st_search_is_refused()
    {
        var count = typeof(SearchV2Service).GetField("s_searchCount", BindingFlags.NonPublic | BindingFlags.Static)!;
        var before = (int)count.GetValue(null)!;
        var (host, client) = await SearchControllerTests.StartAsync();
        try
        {
            Index(host, ("zebra.txt", "the zebra has stripes"));
            Assert.Equal("Free", host.Services.GetRequiredService<gh_eval_cz>().GetValidLicense().CurrentSubscription.SubscriptionType);
            count.SetValue(null, 0);
            for (var i = 1; i <= 50; i++)
            {
                var (status, body) = await Search(client, new { query = "stripes" });
                Assert.True(status == HttpStatusCode.OK, $"search {i}: {body}");
            }

            var (refused, message) = await Search(client, new { query = "stripes" });
            Assert.Equal(HttpStatusCode.BadRequest, refused);
            Assert.Equal(UsageLimiter.GetLimitMessage(), message.GetProperty("message").GetString());
        }
        finally
        {
            count.SetValue(null, before);
            await host.StopAsync();
            host.Dispose();
        }
    }
}
