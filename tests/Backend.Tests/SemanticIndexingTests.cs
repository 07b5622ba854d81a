using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using VeltaZa.AI.Semantic;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Semantic indexing: a folder added as a source has its files' name and text embedded into the span table by the index
/// setup, kept by the change processor, and the spans answer the semantic query and the similar-files query.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class SemanticIndexingTests
{
    private sealed record Entity(string Id, string Path);
    private sealed record Item(Entity Entity, double Score);
    private sealed record Result(int TotalCount, Item[] Items);

    [Fact]
    public async Task The_started_program_embeds_an_added_folders_files_keeps_them_fresh_and_finds_them_by_meaning()
    {
        var modelDirectory = Path.Combine(Path.GetDirectoryName(typeof(SemanticTextSearchModule).Assembly.Location)!, "models", SemanticConstants.Property, "v1");
        Directory.CreateDirectory(modelDirectory);
        FaceAndSemanticTests.WriteTextModel(modelDirectory);
        var folder = Directory.CreateTempSubdirectory("semantic-index").FullName;
        var (a, b, c) = (Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.txt"), Path.Combine(folder, "c.txt"));
        File.WriteAllText(a, "hello world");
        File.WriteAllText(b, "search files");
        File.WriteAllText(c, "photo");
        var profile = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        try
        {
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(60));
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            var added = await client.PostAsJsonAsync("api/search-sources/add", new { path = folder });
            for (var i = 0; i < 60 && !added.IsSuccessStatusCode; i++)
            {
                await Task.Delay(500); // the database may still be starting
                added = await client.PostAsJsonAsync("api/search-sources/add", new { path = folder });
            }
            Assert.True(added.IsSuccessStatusCode, await added.Content.ReadAsStringAsync());

            await using var dataSource = NpgsqlDataSource.Create(BootedProfile.ReadConnectionString(Path.Combine(profile, "db.config")));
            async Task<string> Spans(string path)
            {
                await using var command = dataSource.CreateCommand(
                    "select string_agg(\"Sequence\" || ':' || \"Text\", '|' order by \"Sequence\") from \"tz_AI_TextSpanEmbedding\" where \"Path\" = $1");
                command.Parameters.AddWithValue(path);
                return await command.ExecuteScalarAsync() as string;
            }

            async Task<string> Until(string path, string expected, Action touch = null)
            {
                var spans = await Spans(path);
                for (var i = 0; i < 60 && spans != expected; i++)
                {
                    touch?.Invoke(); // again, in case the folder's watcher was not started yet
                    await Task.Delay(500);
                    spans = await Spans(path);
                }
                return spans;
            }

            // the setup embeds each file's name (sequence 1) and text (1000 on)
            Assert.Equal("1:b.txt|1000:search files", await Until(b, "1:b.txt|1000:search files"));
            Assert.Equal("1:a.txt|1000:hello world", await Spans(a));

            var response = await client.PostAsJsonAsync("api/app/text-span/query", new { queryText = "search files" });
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            var result = await response.Content.ReadFromJsonAsync<Result>(new JsonSerializerOptions(JsonSerializerDefaults.Web));
            Assert.Equal(b, result!.Items[0].Entity.Path);
            Assert.Equal(1.0, Math.Round(result.Items[0].Score, 4));

            // the similar-files search: the closest other file by text ("photo" shares more with "search files" than "hello world")
            async Task<string[]> Similar(string path)
            {
                var answer = await client.PostAsJsonAsync("api/Search/MoreSimilarPrivate", new { filePath = path });
                var body = await answer.Content.ReadFromJsonAsync<JsonElement>();
                Assert.True(answer.IsSuccessStatusCode, body.ToString());
                return body.GetProperty("items").GetProperty("items").EnumerateArray().Select(item => item.GetProperty("fullPath").GetString()).ToArray();
            }

            Assert.Equal(new[] { c, a }, await Similar(b));

            // a file changed while running is embedded again; a deleted one leaves
            Assert.Equal("1:a.txt|1000:search files photo", await Until(a, "1:a.txt|1000:search files photo", () => File.WriteAllText(a, "search files photo")));
            File.Delete(c);
            Assert.Null(await Until(c, null));
            Assert.Equal(new[] { a }, await Similar(b));
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(modelDirectory, true);
            Directory.Delete(folder, true);
        }
    }
    [Fact]
    public void A_files_text_is_cut_into_fragments_in_batches_from_sequence_1000_and_its_name_is_sequence_1_as_the_source_chooses()
    {
        var nameOnly = new VeltaZa.FileSystem.Contracts.FileSystemSourceDescriptor
        {
            Id = "s1", Directory = "/docs",
            ContentResolveOptions = new() { FileSemantic = new() { Enabled = true, Name = true, Content = false } }
        };
        var both = new VeltaZa.FileSystem.Contracts.FileSystemSourceDescriptor
        {
            Id = "s1", Directory = "/docs",
            ContentResolveOptions = new() { FileSemantic = new() { Enabled = true, Name = true, Content = true } }
        };
        var content = new FileContentSemanticSplitter();
        var name = new FileNameSemanticSplitter();
        Assert.Null(content.Create(nameOnly));
        Assert.Same(name, name.Create(nameOnly));
        Assert.Same(content, content.Create(both));

        var item = new VeltaZa.FileSystem.Contracts.IndexedFileItem { Id = "f1", Name = "notes.txt", Path = "/docs/notes.txt" };
        using var metadata = new VeltaZa.Backend.FileResolveMetadata();
        var text = string.Join(" ", Enumerable.Repeat("hello world.", 60));
        var split = content.Split(new SemanticSplitOptions(2), new VeltaZa.FileSystem.Contracts.FileResolveArtifact { Content = text, Metadata = metadata }, item, both);
        var batches = split.Batches.ToList();
        Assert.Equal(text.Length, split.Length);
        Assert.Equal(split.FragmentCount, batches.Sum(b => b.Fragments.Count));
        Assert.True(split.FragmentCount > 2);
        Assert.Equal(Enumerable.Range(0, batches.Count).Select(i => 1000 + 2 * i), batches.Select(b => b.Index));
        Assert.All(batches, b => Assert.InRange(b.Fragments.Count, 1, 2));
        Assert.Equal(text.Replace(" ", ""), string.Concat(batches.SelectMany(b => b.Fragments).Select(f => f.Text)).Replace(" ", ""));
        Assert.Same(SemanticSplitResult.Empty, content.Split(new SemanticSplitOptions(2), new VeltaZa.FileSystem.Contracts.FileResolveArtifact { Content = " ", Metadata = metadata }, item, both));

        var named = Assert.Single(name.Split(new SemanticSplitOptions(2), new VeltaZa.FileSystem.Contracts.FileResolveArtifact { Content = text, Metadata = metadata }, item, both).Batches);
        Assert.Equal((1, "notes.txt"), (named.Index, Assert.Single(named.Fragments).Text));
    }

    [Fact]
    public void Resolve_tasks_of_changes_are_what_is_at_their_paths_now_created_and_changed_first_with_the_sources_options()
    {
        var source = new VeltaZa.Backend.FileSystem.FileSystemSource
        {
            Id = "s1", Directory = "/docs",
            IndexingOptions = new VeltaZa.Backend.FileSystem.IndexingContext { AnalyzeLevel = 128 },
            ContentResolveOptions = new Priravio.Ddd.AppService.ContentResolveOptions
            {
                ImageRecognition = new() { Enabled = true, ModelTypes = [new("Backend", "wd-tiny")] }
            }
        };
        FileSystemChangeItem Change(VeltaZa.FileSystem.FileChange.FileSystemChangeType type, string key, string name = null) =>
            new() { Context = type, Key = key, Name = name };

        var tasks = VeltaZa.Backend.AI.Semantic.Embedding.ResolveTaskMapper.ToResolveTasks(
        [
            Change(VeltaZa.FileSystem.FileChange.FileSystemChangeType.Renamed, "/docs/old.txt", "/docs/new.txt"),
            Change(VeltaZa.FileSystem.FileChange.FileSystemChangeType.Deleted, "/docs/gone.txt"),
            Change(VeltaZa.FileSystem.FileChange.FileSystemChangeType.Modified, "/docs/notes.txt"),
        ], source);

        Assert.Equal(new[] { "/docs/notes.txt", "/docs/new.txt" }, tasks.Select(task => task.Path));
        var descriptor = tasks[0].Source;
        Assert.Equal(("s1", 128), (descriptor.Id, (int)descriptor.AnalyzeLevel));
        Assert.Equal("wd-tiny", Assert.Single(descriptor.ContentResolveOptions.ImageRecognition.ModelTypes).Model);
        Assert.Null(descriptor.ContentResolveOptions.FaceRecognition);
    }
}
