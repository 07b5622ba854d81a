using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.AI.ImageRecognition;
using VeltaZa.Backend.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem.Searching;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Image tagging while indexing: a folder added as a source with image recognition on has its pictures tagged by the
/// source's WD14 models (at the setup and by the change processor), and a picture's tags find it through the search; a
/// source's model that no extension has refuses the add; the search by image tag finds a picture by a whole tag it got;
/// the tags the models give are known from the start;
/// the tag list answers the models' tags.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class ImageTaggingTests
{
    /// <summary>A second tiny tagger: the same scores as <see cref="TinyTagger"/>, other tags.</summary>
    private const string OceanCsv = """
        tag_id,name,category,count,cn
        0,general,9,100,总体
        1,ocean,0,50,海洋
        2,1girl,0,40,
        3,rose,0,30,玫瑰
        4,some_character,4,20,

        """;

    [Fact]
    public async Task Running_program_tags_the_pictures_of_a_source_with_image_recognition_and_finds_them_by_tag()
    {
        var id = Guid.NewGuid().ToString("N")[..8];
        var (sky, ocean) = ("wd-sky-" + id, "wd-ocean-" + id);
        var models = Path.Combine(AppContext.BaseDirectory, "App_Data", "Resource", "Extensions",
            ImageRecognitionPredictorConst.DefaultPredictorName, "backend", "models");
        TinyWd14Onnx.WriteWd14Model(Path.Combine(models, sky), TinyTagger.Weights, TinyTagger.Csv);
        TinyWd14Onnx.WriteWd14Model(Path.Combine(models, ocean), TinyTagger.Weights, OceanCsv);
        var tagged = Directory.CreateTempSubdirectory("tagged-").FullName;
        var plain = Directory.CreateTempSubdirectory("plain-").FullName;
        var refusedFolder = Directory.CreateTempSubdirectory("refused-").FullName;
        File.WriteAllBytes(Path.Combine(tagged, "blue.png"), TinyWd14Onnx.Png(0, 0, 255));
        File.WriteAllBytes(Path.Combine(tagged, "red.png"), TinyWd14Onnx.Png(255, 0, 0));
        File.WriteAllBytes(Path.Combine(plain, "blue.png"), TinyWd14Onnx.Png(0, 0, 255));

        var port = StartupTests.FreePort();
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        API.Query.DataModels.Subscription kept = null;
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(60));
            // the test polls the search more often than the trial's 50 searches allow: a paid subscription for this test only
            var subscriptions = host.Services.GetRequiredService<ISubscriptionStore>();
            await subscriptions.InitializeAsync(null!);
            kept = subscriptions.GetSubscription();
            subscriptions.SetSubscription(new API.Query.DataModels.Subscription(kept.Id, null, "Pro", kept.StartDateUtc, DateTime.UtcNow.AddDays(1), null));
            var imageRecognition = new
            {
                enabled = true,
                threshold = 0.6f,
                modelTypes = new[] { new { extension = ImageRecognitionPredictorConst.DefaultPredictorName, modelType = sky }, new { extension = ImageRecognitionPredictorConst.DefaultPredictorName, modelType = ocean } }
            };
            var added = await client.PostAsJsonAsync("api/search-sources/add", new { path = tagged, contentResolveOptions = new { imageRecognition } });
            for (var i = 0; i < 60 && added.StatusCode != HttpStatusCode.OK; i++)
            {
                await Task.Delay(500); // the database may still be starting
                added = await client.PostAsJsonAsync("api/search-sources/add", new { path = tagged, contentResolveOptions = new { imageRecognition } });
            }
            Assert.True(added.StatusCode == HttpStatusCode.OK, await added.Content.ReadAsStringAsync());
            added = await client.PostAsJsonAsync("api/search-sources/add", new { path = plain });
            Assert.True(added.StatusCode == HttpStatusCode.OK, await added.Content.ReadAsStringAsync());

            // both sources are indexed (their file names are found); each tag finds the pictures of the tagged source that got
            // it (blue: 天空 of the one model, 海洋 of the other; red: 红花, 玫瑰), not the others
            await Until(() => Search(client, "blue"), paths => paths.Length == 2);
            // the names match "blue" before the pictures are tagged (each model in its turn): wait for each tag
            Assert.Equal([Path.Combine(tagged, "blue.png")], await Until(() => Search(client, "天空"), paths => paths.Length > 0));
            Assert.Equal([Path.Combine(tagged, "blue.png")], await Until(() => Search(client, "海洋"), paths => paths.Length > 0));
            Assert.Equal([Path.Combine(tagged, "red.png")], await Until(() => Search(client, "红花"), paths => paths.Length > 0));
            Assert.Equal([Path.Combine(tagged, "red.png")], await Until(() => Search(client, "玫瑰"), paths => paths.Length > 0));

            // the search by image tag (040 ImageRecognitionSearch): a tag asked for as a whole finds the pictures that got it,
            // not a tag no picture got, nor a picture in a folder the search leaves out
            var tagSearch = host.Services.GetRequiredService<IImageRecognitionSearch>();
            var blueId = await SearchId(client, "天空");
            Assert.Equal([blueId], await SearchTag(tagSearch, "天空"));
            Assert.Empty(await SearchTag(tagSearch, "海豚"));
            Assert.Empty(await SearchTag(tagSearch, "天空", new PathFilter { Directory = tagged, Behavior = PathFilterBehavior.Deny }));
            Assert.False(tagSearch.Match(new QueryMatchContext { Kind = QueryKind.FileName, Keyword = new SemanticTaggingMatchSet { Text = "天空", FieldNames = ["RecognitionTags"], SearchMode = RecognitionTagSearchMode.Standard } }));
            // through api/Search/SearchTree: a keyword leaf on RecognitionTags finds the tagged picture, not the untagged one
            // of the same name, and the leaf's text is not looked for in the names
            Assert.Equal([(Path.Combine(tagged, "blue.png"), blueId)], await SearchTree(client, "天空"));
            Assert.Empty(await SearchTree(client, "blue"));

            // at the start ImageTagFinder gathered the tags the models give (a tag's translations where it has them)
            var tagFinder = host.Services.GetRequiredService<IRecognitionTagFinder>();
            Assert.True(tagFinder.HasTag("海洋", null));
            Assert.False(tagFinder.HasTag("海豚", null));
            // among the models of a search context's sources (a source names its models by their extension)
            var source = host.Services.GetRequiredService<FileSystemSourceRegistry>().FindSourceByDirectory(tagged, false);
            var context = new gh_eval_arm(new ParsedQueryExpression([]), new SearchContextOptions(default, SearchEngineSource.Default, [source]));
            Assert.True(tagFinder.HasTag("海洋", context));
            Assert.False(tagFinder.HasTag("海豚", context));

            // a picture added later is tagged by the change processor (the folder's watcher)
            var later = Path.Combine(tagged, "later.png");
            File.WriteAllBytes(later, TinyWd14Onnx.Png(0, 0, 255));
            await Until(() =>
            {
                File.SetLastWriteTimeUtc(later, DateTime.UtcNow); // in case the folder's watcher was not started yet
                return Search(client, "天空");
            }, paths => paths.Contains(later));

            // a model no extension has: the add is refused
            var missing = new { enabled = true, modelTypes = new[] { new { extension = ImageRecognitionPredictorConst.DefaultPredictorName, modelType = "wd-missing-" + id } } };
            var refused = await client.PostAsJsonAsync("api/search-sources/add", new { path = refusedFolder, contentResolveOptions = new { imageRecognition = missing } });
            Assert.NotEqual(HttpStatusCode.OK, refused.StatusCode);
            Assert.Contains("wd-missing-" + id, await refused.Content.ReadAsStringAsync());

            // the tag list: one list a model, each tag with its translations
            var list = await client.GetAsync("api/app/tag-resolver/image-tags");
            Assert.True(list.StatusCode == HttpStatusCode.OK, await list.Content.ReadAsStringAsync());
            using var tags = JsonDocument.Parse(await list.Content.ReadAsStringAsync());
            var lists = tags.RootElement.EnumerateArray().Select(list => list.EnumerateArray()
                .SelectMany(line => line.GetProperty("translations") is { ValueKind: JsonValueKind.Array } translations
                    ? translations.EnumerateArray().Select(x => x.GetString()) : []).ToList()).ToList();
            Assert.Contains(lists, list => list.SequenceEqual(["一般", "蓝天", "天空", "红花"]));
            Assert.Contains(lists, list => list.SequenceEqual(["总体", "海洋", "玫瑰"]));
        }
        finally
        {
            if (kept != null) host.Services.GetRequiredService<ISubscriptionStore>().SetSubscription(kept);
            await host.StopAsync();
            Directory.Delete(Path.Combine(models, sky), true);
            Directory.Delete(Path.Combine(models, ocean), true);
            Directory.Delete(tagged, true);
            Directory.Delete(plain, true);
            Directory.Delete(refusedFolder, true);
        }
    }

    private static async Task<string[]> Search(HttpClient client, string text)
    {
        var response = await client.PostAsJsonAsync("api/app/search/search", new
        {
            queryTextGroup = new { items = new[] { new { text } } },
            pagination = new { skipCount = 0, takeCount = 10 },
        });
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == HttpStatusCode.OK, body);
        using var result = JsonDocument.Parse(body);
        return result.RootElement.GetProperty("items").EnumerateArray().Select(hit => hit.GetProperty("path").GetString()!).Order().ToArray();
    }

    private static async Task<string> SearchId(HttpClient client, string text)
    {
        var response = await client.PostAsJsonAsync("api/app/search/search", new
        {
            queryTextGroup = new { items = new[] { new { text } } },
            pagination = new { skipCount = 0, takeCount = 10 },
        });
        using var result = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        return Assert.Single(result.RootElement.GetProperty("items").EnumerateArray()).GetProperty("id").GetString()!;
    }

    private static async Task<string[]> SearchTag(IImageRecognitionSearch search, string tag, params PathFilter[] filters)
    {
        var match = new QueryMatchContext { Kind = QueryKind.FileName, Keyword = new SemanticTaggingMatchSet { Text = tag, FieldNames = ["RecognitionTags"] } };
        Assert.True(search.Match(match));
        var result = await search.SearchAsync(match, new TagSearchRequest(new SearchRequestOptions { DirectoryFilters = filters }, 10));
        return result.Hits.Keys.ToArray();
    }

    private static async Task<(string, string)[]> SearchTree(HttpClient client, string tag)
    {
        var response = await client.PostAsJsonAsync("api/Search/SearchTree", new
        {
            query = new { kind = 10, keyword = new { text = tag, fieldNames = new[] { "RecognitionTags" } } },
            pagination = new { skipCount = 0, takeCount = 10 },
        });
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == HttpStatusCode.OK, body);
        using var result = JsonDocument.Parse(body);
        return result.RootElement.GetProperty("items").EnumerateArray().Select(item => (item.GetProperty("fullPath").GetString()!, item.GetProperty("id").GetString()!)).ToArray();
    }

    private sealed record TagSearchRequest(SearchRequestOptions Request, int MaxLeafTakeCount) : ISearchRequest;

    private static async Task<T> Until<T>(Func<Task<T>> read, Func<T, bool> done)
    {
        var value = await read();
        for (var i = 0; i < 150 && !done(value); i++)
        {
            await Task.Delay(200);
            value = await read();
        }
        Assert.True(done(value), "condition not reached");
        return value;
    }
}
