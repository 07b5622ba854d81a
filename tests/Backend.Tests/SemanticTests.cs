using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Pgvector;
using VeltaZa.AI.Semantic;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.Semantic.Search;
using VeltaZa.Backend.AI.Semantic.Utils;
using VeltaZa.Backend.AI.Semantic.Embedding.SentenceTransformers.MiniLM;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSearch.Semantic.Embedding;
using VeltaZa.Backend.FileSearch.Semantic.Embedding.Pooled;
using VeltaZa.Backend.FileSearch.Semantic.Search;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.Indexing.Core;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Highlight;
using VeltaZa.Backend.Search.Query;
using Priravio.ErrorHandling;
using VeltaZa.Backend.AI;
using Xunit;
using ElementEmbedding = VeltaZa.Backend.AI.Semantic.Embedding.EmbeddingData;

namespace Backend.Tests;

/// <summary>
/// Semantic text search (TextSpanAppService): the query over the stored text spans from the started program, and the rules
/// it rests on (keywords, highlighting, in-memory scoring and paging, blocks, embedding a file's spans).
/// </summary>
public class SemanticTests
{
    private static float[] Embed(TextEmbeddingGenerator generator, string text) => generator.GenerateAsync([text]).Result[0];

    private static TextEmbeddingGenerator Generator() =>
        new(new SemanticModelFiles(FaceAndSemanticTests.WriteTextModel(Directory.CreateTempSubdirectory("semantic-tests").FullName).Directory), new SemanticModelCache());

    [Fact]
    public void A_query_text_is_cut_into_words_and_quoted_phrases_each_once()
    {
        var group = new KeywordGroup("search \"hello world\"  Files files");
        Assert.Equal(new[] { "search", "hello world", "Files" }, group.Keywords);
        Assert.Empty(new KeywordGroup("   ").Keywords);
        Assert.Equal("x y", JsonSerializer.Deserialize<QueryRequest>("{\"QueryText\":\"x y\"}")!.QueryText.Text);
    }

    [Fact]
    public async Task Keywords_are_marked_in_encoded_text_and_a_text_without_them_gets_none()
    {
        using var scope = await new TextHighlighter().HighlightAsync(new KeywordGroup("search file"));
        Assert.Equal("<em>Search</em> &lt;b&gt; <em>file</em>s", await scope.HighlightAsync("Search <b> files"));
        Assert.Null(await scope.HighlightAsync("nothing here"));
    }

    [Fact]
    public async Task A_query_without_keywords_has_no_condition()
    {
        using var generator = Generator();
        Assert.Null(await new SemanticSearchQueryFactory(generator).BuildAsync(new KeywordGroup(" ")));
        var condition = await new SemanticSearchQueryFactory(generator).BuildAsync(new KeywordGroup("search files"));
        Assert.Equal(Embed(generator, "search files"), condition.Vector);
    }

    private sealed class NoFiles : IFileSystemRepository
    {
        public Task<List<VeltaZa.AI.Semantic.FileSystem>> GetListAsync(string[] ids) => Task.FromResult(new List<VeltaZa.AI.Semantic.FileSystem>());
    }

    private static ElementEmbedding Span(string file, int sequence, string text, float[] vector) =>
        new() { Id = file + "_sp_" + sequence, KnowledgeId = file, Path = "/docs/" + file + ".txt", Sequence = sequence, Text = text, Vector = vector };

    [Fact]
    public async Task Given_spans_are_ranked_by_file_filtered_by_score_mode_and_files_and_paged()
    {
        using var generator = Generator();
        var condition = new SemanticQueryCondition(new KeywordGroup("search files"), Embed(generator, "search files"));
        var spans = new List<ElementEmbedding>
        {
            Span("a", 1000, "hello world", Embed(generator, "hello world")),
            Span("b", 1000, "search files", Embed(generator, "search files")),
            Span("b", 1001, "photo", Embed(generator, "photo")),
            Span("c", 1000, "hello", [0, 0, 0, 0, 0, 1]),
        };
        var helper = new SemanticQueryHelper(null!, new NoFiles());

        var all = await helper.QueryAsync(new SemanticSearchQuery(condition, null, null, QueryMode.Semantic), spans);
        // "c" shares nothing with the query; "a" shares [CLS] and [SEP] only (0.5).
        Assert.Equal(2, all.TotalCount);
        Assert.Equal(new[] { "b", "a" }, all.Items.Select(i => i.Entity.Id));
        Assert.Equal(1.0, all.Items[0].Score, 5);
        Assert.Equal(("b.txt", "/docs/b.txt"), (all.Items[0].Entity.Name, all.Items[0].Entity.Path));
        Assert.Equal(new[] { 1000, 1001 }, all.Items[0].Elements.Select(e => e.Element.Sequence));

        var hybrid = await helper.QueryAsync(new SemanticSearchQuery(condition, null, null, QueryMode.Hybrid), spans);
        Assert.Equal("b", Assert.Single(hybrid.Items).Entity.Id);
        Assert.Equal("search files", Assert.Single(hybrid.Items[0].Elements).Element.Text);

        var onlyA = await helper.QueryAsync(new SemanticSearchQuery(condition, new SemanticQueryFilter().WithElementIds(["a"]), null, QueryMode.Semantic), spans);
        Assert.Equal("a", Assert.Single(onlyA.Items).Entity.Id);

        var secondPage = await helper.QueryAsync(new SemanticSearchQuery(condition, null, new SemanticQueryPaging(1, 1), QueryMode.Semantic), spans);
        Assert.Equal((2, "a"), (secondPage.TotalCount, Assert.Single(secondPage.Items).Entity.Id));

        var strict = await helper.QueryAsync(new SemanticSearchQuery(condition, null, null, QueryMode.Semantic) { MinimumScore = 0.9f }, spans);
        Assert.Equal("b", Assert.Single(strict.Items).Entity.Id);
    }

    [Fact]
    public void An_items_spans_are_answered_in_blocks_of_consecutive_spans()
    {
        var item = new AggregatedSearchItem<string>("f", 0.9, new[] { 1001, 1, 1000, 1003 }
            .Select(s => new ScoredElement(new ElementEmbedding { Sequence = s, Text = "t" + s }, 0.5)).ToList());
        var dto = new AggregatedSearchResult<string>(7, [item]).ToDto();
        Assert.Equal(7, dto.TotalCount);
        Assert.Equal(new[] { "1", "1000 1001", "1003" },
            dto.Items[0].BlockGroup.Blocks.Select(b => string.Join(" ", b.Spans.Select(s => s.Sequence))));
    }

    private sealed class Stored(string id, float[] vector) : IEmbeddingStore<ISemanticElement>
    {
        public Task<float[]> GetVectorAsync(ISemanticElement element) => Task.FromResult(element.Id == id ? vector : null);
    }

    [Fact]
    public async Task A_files_name_and_content_chunks_are_embedded_and_a_stored_embedding_is_kept()
    {
        using var generator = Generator();
        var file = new VeltaZa.AI.Semantic.FileSystem { Id = "f1", Path = "/docs/notes.txt", Extension = ".txt" };
        var handler = new EmbeddingGeneratorHandler(generator, new Stored("f1_sp_1", [9f]),
            SemanticElementContributorFactory.CreateContributors([new TextSpanContributorFactory()], new SourceInfo("s1", "/docs")));

        var spans = await handler.GenerateEmbeddingEntityAsync("search files", file, new SourceInfo("s1", "/docs")).ToListAsync();

        Assert.Equal(new[] { ("f1_sp_1", 1, "notes.txt"), ("f1_sp_1000", 1000, "search files") }, spans.Select(s => (s.Id, s.Sequence, s.Text)));
        Assert.Equal(new[] { 9f }, spans[0].Vector);
        Assert.Equal(Embed(generator, "search files"), spans[1].Vector);
        Assert.All(spans, s => Assert.Equal(("f1", "s1", "/docs/notes.txt", ".txt"), (s.KnowledgeId, s.SourceId, s.Path, s.FileSystemExtension)));
    }

    [Fact]
    public void Incomplete_model_files_are_restored_from_the_archive_beside_them_or_refused_without_one()
    {
        var root = Directory.CreateTempSubdirectory("semantic-model").FullName;
        var source = FaceAndSemanticTests.WriteTextModel(Directory.CreateDirectory(Path.Combine(root, "source")).FullName);
        var files = new SemanticModelFiles(Path.Combine(root, "v1"));
        Assert.False(files.IsComplete());
        Assert.Equal("SemanticModelNotFound", Assert.Throws<BusinessException>(() => files.Restore(null)).Code);

        System.IO.Compression.ZipFile.CreateFromDirectory(source.Directory, files.ArchivePath);
        var progress = new List<double>();
        files.Restore(progress.Add);
        Assert.True(files.IsComplete());
        Assert.Equal(new[] { 0.5, 1.0 }, progress);

        // The device test's trial run: one text through the restored model.
        new PredicationTester(files, new SemanticModelCache()).Predicate(new CpuExecutionDeviceInfo(new CpuInfo(1)), 1);
    }
}

[Collection(nameof(ProcessStateCollection))]
public class SemanticSearchRouteTests
{
    private sealed record Span(string Text, string HighlightedText, int Sequence, double Score);
    private sealed record Block(Span[] Spans);
    private sealed record BlockGroup(Block[] Blocks);
    private sealed record Entity(string Id, string Path, string Name);
    private sealed record Item(Entity Entity, double Score, BlockGroup BlockGroup);
    private sealed record Result(int TotalCount, Item[] Items);

    [Fact]
    public async Task The_started_program_finds_stored_text_spans_by_meaning_and_embeds_the_files_a_forced_query_names()
    {
        // The program's semantic model folder: <program folder>/models/SemanticFeature/v1.
        var modelDirectory = Path.Combine(Path.GetDirectoryName(typeof(SemanticTextSearchModule).Assembly.Location)!, "models", SemanticConstants.Property, "v1");
        Directory.CreateDirectory(modelDirectory);
        FaceAndSemanticTests.WriteTextModel(modelDirectory);
        float[] Vector(string text)
        {
            using var generator = new TextEmbeddingGenerator(new SemanticModelFiles(modelDirectory), new SemanticModelCache());
            return generator.GenerateAsync([text]).Result[0];
        }

        var folder = Directory.CreateTempSubdirectory("semantic-route").FullName;
        var notes = Path.Combine(folder, "notes.txt");
        File.WriteAllText(notes, "hello search files");
        var profile = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        try
        {
            // The database the boot starts.
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(60));
            // Rows written before the start is complete would meet the start's own reads (the file id sequence reads the
            // last file id), so the test waits for the startup status, as a client does.
            using (var status = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") })
                for (var i = 0; i < 240 && !(await (await status.PostAsync("api/Startup/GetStartupStatusDetail", null)).Content.ReadAsStringAsync()).Contains("\"Completed\""); i++)
                    await Task.Delay(250);
            var builder = new NpgsqlDataSourceBuilder(BootedProfile.ReadConnectionString(Path.Combine(profile, "db.config")));
            builder.UseVector();
            await using (var dataSource = builder.Build())
            await using (var connection = await dataSource.OpenConnectionAsync())
            {
                await using var command = new NpgsqlCommand("""
                    insert into "tz_FileSystem" ("Id", "Path", "Name", "Extension", "SourceId") values ('file-1', '/docs/a.txt', 'a.txt', '.txt', 'src-1'),
                        ('file-3', @notes, 'notes.txt', '.txt', 'src-2');
                    insert into "tz_FileSystemSource" ("Id", "VolumeId", "Directory") values ('src-2', 'vol', @folder);
                    insert into "tz_AI_TextSpanEmbedding" ("Id", "Path", "Sequence", "KnowledgeId", "SourceId", "Text", "FileSystem_Extension", "Vector")
                    values ('file-1_sp_1000', '/docs/a.txt', 1000, 'file-1', 'src-1', 'search files', '.txt', @v1),
                           ('file-1_sp_1001', '/docs/a.txt', 1001, 'file-1', 'src-1', 'photo', '.txt', @v2),
                           ('file-2_sp_1000', '/docs/b.txt', 1000, 'file-2', 'src-1', 'hello world', '.txt', @v3),
                           ('file-4_sp_1000', '/docs/c.txt', 1000, 'file-4', 'src-1', 'nothing', '.txt', @v4);
                    """, connection);
                var unrelated = new float[SentenceEncoder.Dim];
                unrelated[9] = 1;
                command.Parameters.AddWithValue("notes", notes);
                command.Parameters.AddWithValue("folder", folder);
                command.Parameters.AddWithValue("v1", new Vector(Vector("search files")));
                command.Parameters.AddWithValue("v2", new Vector(Vector("photo")));
                command.Parameters.AddWithValue("v3", new Vector(Vector("hello world")));
                command.Parameters.AddWithValue("v4", new Vector(unrelated));
                await command.ExecuteNonQueryAsync();
            }

            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            async Task<Result> Post(string action, object body)
            {
                var response = await client.PostAsJsonAsync("api/app/text-span/" + action, body);
                Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
                return await response.Content.ReadFromJsonAsync<Result>(json);
            }

            var result = await Post("query", new { queryText = "search files", highlight = true });
            // file-1 holds the query's text; file-2 shares [CLS] and [SEP] with it (0.5); file-4 nothing.
            Assert.Equal(2, result.TotalCount);
            Assert.Equal(new[] { "file-1", "file-2" }, result.Items.Select(i => i.Entity.Id));
            Assert.Equal(("a.txt", 1.0), (result.Items[0].Entity.Name, Math.Round(result.Items[0].Score, 4)));
            var spans = Assert.Single(result.Items[0].BlockGroup.Blocks).Spans;
            Assert.Equal(new[] { "search files", "photo" }, spans.Select(s => s.Text));
            Assert.Equal("<em>search</em> <em>files</em>", spans[0].HighlightedText);
            Assert.Null(spans[1].HighlightedText);
            Assert.Equal("/docs/b.txt", result.Items[1].Entity.Path);

            // The AI device test runs the semantic model once (035 PredicationTester) on the CPU.
            var eval = await client.PostAsync("api/app/ai/device/eval", null);
            var evalBody = await eval.Content.ReadAsStringAsync();
            Assert.True(eval.IsSuccessStatusCode, evalBody);
            using (var evalJson = JsonDocument.Parse(evalBody))
            {
                var cpuResult = evalJson.RootElement.GetProperty("cpu").GetProperty("result");
                Assert.Equal(JsonValueKind.Null, cpuResult.GetProperty("exception").ValueKind);
                Assert.True(cpuResult.GetProperty("executionTime").GetInt64() >= 0);
            }

            var hybrid = await Post("query", new { queryText = "search", queryMode = 1 });
            Assert.Equal("file-1", Assert.Single(hybrid.Items).Entity.Id);

            // file-3 has no stored spans: the forced query embeds its name and text now.
            var forced = await Post("force-query", new { queryText = "search files", knowledgeIds = new[] { "file-1", "file-3" } });
            Assert.Equal(new[] { "file-1", "file-3" }, forced.Items.Select(i => i.Entity.Id));
            Assert.Equal("hello search files", forced.Items[1].BlockGroup.Blocks.SelectMany(b => b.Spans).Single(s => s.Sequence == 1000).Text);
            // a forced query without keywords has no condition: no result, as the plain query gives
            var blank = await client.PostAsJsonAsync("api/app/text-span/force-query", new { queryText = " ", highlight = true });
            Assert.True(blank.IsSuccessStatusCode, await blank.Content.ReadAsStringAsync());

            // The start's init phase ran the startup tasks in their order: the file system store's folder, then in it the
            // state SemanticStoreStartupInitializer makes.
            await host.Services.GetRequiredService<IStartupInitializeManager>().WaitForStartupAsync().WaitAsync(TimeSpan.FromSeconds(60));
            Assert.Equal("{}", File.ReadAllText(Path.Combine(profile, "Store", "VeltaZa.Backend.AI.Semantic.Model.SemanticAggregatedIndexState.json")));
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(modelDirectory, true);
        }
    }
}
