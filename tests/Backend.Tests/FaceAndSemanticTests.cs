using System.Net.Http.Json;
using System.Text.Json;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using InsightFace.FaceRecognition;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Priravio.Data.NHibernate;
using Priravio.Extensions;
using Priravio.Modular.Base;
using FluentNHibernate.Cfg;
using NHibernate;
using Priravio.Startup.Init;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using VeltaZa.AI.FaceRecognition.Predictor.API;
using VeltaZa.AI.FaceRecognition.Provider.Onnx;
using VeltaZa.AI.Tokenization;
using VeltaZa.Backend.AI.FaceRecognition;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.Semantic.Embedding;
using VeltaZa.Backend.AI.Semantic.Embedding.SentenceTransformers.MiniLM;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Face recognition (the ONNX face predictor of the InsightFace extension, the face app service) and the semantic text
/// encoder (SentenceEncoder, chunking), on tiny ONNX models written by the tests.
/// </summary>
public class FaceAndSemanticTests
{
    private static string NewDirectory()
    {
        var dir = Path.Combine(Path.GetTempPath(), "face-semantic-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// A face model under <c>&lt;extension&gt;/models/&lt;name&gt;</c>: a detector that answers four constant faces on a
    /// 64x64 input (two overlapping, one below the threshold) and a recognizer that embeds a crop's mean colour.
    /// </summary>
    internal static void WriteFaceModel(string extensionDirectory, string name, bool scrfd = false)
    {
        var dir = Path.Combine(extensionDirectory, "models", name);
        Directory.CreateDirectory(dir);
        var detector = new TinyOnnx().Input("input", TinyOnnx.Float, 1, 3, 64, 64);
        if (scrfd)
        {
            // One stride (32): a 2x2 feature map; the face is at the last location (centre 32,32), 8 px to each side.
            detector.Constant("score_32", [4, 1], [0.1f, 0.1f, 0.1f, 0.9f])
                .Constant("bbox_32", [4, 4], Enumerable.Repeat(0.25f, 16).ToArray())
                .Output("score_32", TinyOnnx.Float, 4, 1).Output("bbox_32", TinyOnnx.Float, 4, 4);
        }
        else
        {
            detector.Constant("boxes", [1, 4, 4], [5, 5, 20, 30, 6, 6, 21, 31, 30, 40, 40, 50, 40, 0, 60, 30])
                .Constant("scores", [1, 4, 1], [0.9f, 0.8f, 0.3f, 0.7f])
                .Constant("landmarks", [1, 4, 10], Enumerable.Range(0, 40).Select(i => (float)(10 + i % 10)).ToArray())
                .Output("boxes", TinyOnnx.Float, 1, 4, 4).Output("scores", TinyOnnx.Float, 1, 4, 1).Output("landmarks", TinyOnnx.Float, 1, 4, 10);
        }

        detector.Save(Path.Combine(dir, "detector.onnx"));
        new TinyOnnx()
            .Input("data", TinyOnnx.Float, 1, 3, 112, 112)
            .Initializer("w", [3, 4], [1, 0, 0, 1, 0, 1, 0, 1, 0, 0, 1, 1])
            .Node("GlobalAveragePool", ["data"], ["pooled"])
            .Node("Flatten", ["pooled"], ["flat"], ("axis", 1))
            .Node("MatMul", ["flat", "w"], ["embedding"])
            .Output("embedding", TinyOnnx.Float, 1, 4)
            .Save(Path.Combine(dir, "recognizer.onnx"));
        File.WriteAllText(Path.Combine(dir, OnnxFacePredictorProviderBase.ManifestFileName), $$"""
            {
              "displayName": "Tiny face {{name}}",
              "description": "test model",
              "detector": { "architecture": "{{(scrfd ? "Scrfd" : "Generic")}}", "strides": [32], "width": 64, "height": 64,
                            "letterbox": false, "scoreThreshold": 0.5, "nmsThreshold": 0.4 },
              "recognizer": { "width": 112, "height": 112 }
            }
            """);
    }

    /// <summary>A 128x64 picture: red on the left half, blue on the right.</summary>
    private static string WriteImage(string dir)
    {
        using var image = new Image<Rgb24>(128, 64);
        for (var y = 0; y < 64; y++)
        for (var x = 0; x < 128; x++)
            image[x, y] = x < 64 ? new Rgb24(255, 0, 0) : new Rgb24(0, 0, 255);
        var path = Path.Combine(dir, "people.png");
        image.SaveAsPng(path);
        return path;
    }

    private static InsightFacePredictorProvider Provider(string extensionDirectory) =>
        new(new ExtensionEnvironment<InsightFaceExtension>(extensionDirectory), NullLogger<InsightFacePredictorProvider>.Instance);

    [Fact]
    public void The_face_predictor_finds_the_faces_drops_overlaps_and_weak_ones_and_embeds_each()
    {
        var dir = NewDirectory();
        WriteFaceModel(dir, "tiny");
        var provider = Provider(dir);
        var definition = Assert.Single(provider.GetDefinitions());
        Assert.Equal("tiny", definition.ModelName.Name);
        Assert.Equal("Tiny face tiny", definition.DisplayName);

        provider.Init(new FaceRecognitionPredictorOptions(null));
        using var result = provider.CreatePredictor("tiny").Predict(WriteImage(dir));

        Assert.Equal("tiny", result.ModelName);
        Assert.Equal(2, result.Faces.Count);
        var red = result.Faces[0];
        var blue = result.Faces[1];
        Assert.Equal(0.9f, red.DetectionScore);
        Assert.Equal(0.7f, blue.DetectionScore);
        // The detector saw the picture stretched to 64x64: x is halved, y kept.
        Assert.Equal((10f, 5f, 30f, 25f), (red.BoundingBox.X, red.BoundingBox.Y, red.BoundingBox.Width, red.BoundingBox.Height));
        Assert.Equal((80f, 0f, 40f, 30f), (blue.BoundingBox.X, blue.BoundingBox.Y, blue.BoundingBox.Width, blue.BoundingBox.Height));
        Assert.Equal(5, red.Landmarks.Length);
        Assert.Equal((20f, 11f), (red.Landmarks[0].X, red.Landmarks[0].Y));
        // Embeddings: (r, g, b, r+g+b) of the crop, L2-normalized.
        var half = 1 / Math.Sqrt(2);
        AssertVector([half, 0, 0, half], red.Embedding!);
        AssertVector([0, 0, half, half], blue.Embedding!);
    }

    private static void AssertVector(double[] expected, float[] actual)
    {
        Assert.Equal(expected.Length, actual.Length);
        for (var i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 4);
    }

    [Fact]
    public void An_scrfd_detector_is_decoded_from_its_stride_anchors()
    {
        var dir = NewDirectory();
        WriteFaceModel(dir, "scrfd", scrfd: true);
        var provider = Provider(dir);
        provider.Init(new FaceRecognitionPredictorOptions(null));
        using var result = provider.CreatePredictor("scrfd").Predict(WriteImage(dir));

        var face = Assert.Single(result.Faces);
        Assert.Equal(0.9f, face.DetectionScore);
        // Centre (32,32) less/plus 0.25 * 32 = (24,24)-(40,40) on the 64x64 input; x doubled in the picture.
        Assert.Equal((48f, 24f, 32f, 16f), (face.BoundingBox.X, face.BoundingBox.Y, face.BoundingBox.Width, face.BoundingBox.Height));
        Assert.Empty(face.Landmarks);
    }

    [Fact]
    public void A_provider_lists_only_model_folders_with_a_readable_manifest_and_creates_nothing_before_init()
    {
        var dir = NewDirectory();
        WriteFaceModel(dir, "good");
        Directory.CreateDirectory(Path.Combine(dir, "models", "no-manifest"));
        var broken = Path.Combine(dir, "models", "broken");
        Directory.CreateDirectory(broken);
        File.WriteAllText(Path.Combine(broken, OnnxFacePredictorProviderBase.ManifestFileName), "{ \"displayName\": ");
        var provider = Provider(dir);

        Assert.Equal(new[] { "good" }, provider.GetDefinitions().Select(d => d.ModelName.Name));
        Assert.Throws<NotInitializedException>(() => provider.CreatePredictor("good"));
        provider.Init(new FaceRecognitionPredictorOptions(null));
        Assert.Throws<FileNotFoundException>(() => provider.CreatePredictor("no-manifest"));
        // One predictor per model, until the options change.
        var first = provider.CreatePredictor("good");
        Assert.Same(first, provider.CreatePredictor("good"));
        Assert.NotSame(first, provider.Rebuild(new FaceRecognitionPredictorOptions(new VeltaZa.AI.GpuInfo(0, 0))).CreatePredictor("good"));
    }

    [Fact]
    public void Non_maximum_suppression_keeps_the_best_box_of_each_overlapping_group()
    {
        var kept = OnnxFacePredictor.Suppress(
        [
            new(0, 0, 10, 10, 0.6f, null),
            new(1, 1, 11, 11, 0.9f, null),
            new(20, 20, 30, 30, 0.5f, null),
            new(0, 0, 10, 30, 0.4f, null)
        ], 0.4f);
        Assert.Equal(new[] { 0.9f, 0.5f, 0.4f }, kept.Select(d => d.Score));
    }

    /// <summary>
    /// A text embedding model: the token vectors are rows of a [10, 768] table (row v is 1 at v), the vocabulary is
    /// BERT's special tokens and five words.
    /// </summary>
    internal static EmbeddingModelLocation WriteTextModel(string dir)
    {
        const int vocab = 10;
        var table = new float[vocab * SentenceEncoder.Dim];
        for (var v = 0; v < vocab; v++) table[v * SentenceEncoder.Dim + v] = 1;
        new TinyOnnx()
            .Input("input_ids", TinyOnnx.Int64, null, null)
            .Input("attention_mask", TinyOnnx.Int64, null, null)
            .Initializer("table", [vocab, SentenceEncoder.Dim], table)
            .Node("Gather", ["table", "input_ids"], ["last_hidden_state"], ("axis", 0))
            .Output("last_hidden_state", TinyOnnx.Float, null, null, SentenceEncoder.Dim)
            .Save(Path.Combine(dir, SemanticConstants.ModelFileName));
        File.WriteAllLines(Path.Combine(dir, "vocab.txt"), ["[PAD]", "[UNK]", "[CLS]", "[SEP]", "[MASK]", "hello", "world", "files", "search", "photo"]);
        return new EmbeddingModelLocation(dir);
    }

    private static SentenceEncoder Encoder(EmbeddingModelLocation location) =>
        new(new PreTrainedTokenizer(location.GetVocabPath()), location);

    [Fact]
    public async Task The_sentence_encoder_embeds_texts_as_the_normalized_mean_of_their_tokens()
    {
        var location = WriteTextModel(NewDirectory());
        using var encoder = Encoder(location);

        var vectors = encoder.GetEmbedding(["Hello world", "hello", "search files"]);

        Assert.Equal(3, vectors.Length);
        Assert.All(vectors, v => Assert.Equal(SentenceEncoder.Dim, v.Length));
        // [CLS] hello world [SEP]: four tokens, 1/2 each.
        Assert.Equal(new[] { 2, 3, 5, 6 }, NonZero(vectors[0]));
        Assert.All(NonZero(vectors[0]), i => Assert.Equal(0.5f, vectors[0][i], 5));
        // The shorter text is padded: the padding ([PAD], row 0) does not count.
        Assert.Equal(new[] { 2, 3, 5 }, NonZero(vectors[1]));
        Assert.All(NonZero(vectors[1]), i => Assert.Equal((float)(1 / Math.Sqrt(3)), vectors[1][i], 5));
        Assert.Equal(new[] { 2, 3, 7, 8 }, NonZero(vectors[2]));
        // Alone or in a batch, and run synchronously or not, a text gets the same vector.
        Assert.Equal(vectors[1], encoder.GetEmbedding(["hello"])[0]);
        Assert.Equal(vectors, await encoder.GetEmbeddingAsync(["Hello world", "hello", "search files"]));
    }

    private static int[] NonZero(float[] vector) => Enumerable.Range(0, vector.Length).Where(i => vector[i] != 0).ToArray();

    [Fact]
    public void Model_location_prefers_the_big_model_when_present()
    {
        var dir = NewDirectory();
        var location = new EmbeddingModelLocation(dir);
        Assert.Equal(Path.Combine(dir, "model.onnx"), location.GetOnnxModelPath());
        File.WriteAllText(Path.Combine(dir, "model-big.onnx"), "");
        Assert.Equal(Path.Combine(dir, "model-big.onnx"), location.GetOnnxModelPath());
    }

    [Fact]
    public void Text_is_cut_into_chunks_of_at_most_the_chunk_size_that_overlap()
    {
        var chunks = ITextEmbeddingService.SplitText("aa bb cc dd ee ff gg", ' ', chunkSize: 8, overlap: 3);
        Assert.Equal(new[] { "aa bb cc", "cc dd ee", "ee ff gg" }, chunks);
        Assert.Equal(new[] { "one two" }, ITextEmbeddingService.SplitText("one\r\ntwo", ' ', 500, 100));
        Assert.Empty(ITextEmbeddingService.SplitText(" \n ", ' ', 500, 100));
    }

    private sealed class EncoderEmbeddingService(SentenceEncoder encoder) : ITextEmbeddingService
    {
        public float[][] GetEmbeddings(string[] texts, CancellationToken cancellationToken = default) => encoder.GetEmbedding(texts, cancellationToken);
    }

    [Fact]
    public void Embedding_a_text_cuts_it_into_chunks_and_embeds_each_one_by_one_or_in_a_batch()
    {
        using var encoder = Encoder(WriteTextModel(NewDirectory()));
        ITextEmbeddingService service = new EncoderEmbeddingService(encoder);
        const string text = "hello world search files photo hello";

        var oneByOne = service.EmbedText(text, chunkSize: 17, overlap: 6);
        var batch = service.EmbedText(text, chunkSize: 17, overlap: 6, oneByOne: false);

        Assert.Equal(new[] { "hello world", "world search", "search files", "files photo hello" }, oneByOne.Select(c => c.Text));
        Assert.Equal(oneByOne.Select(c => c.Text), batch.Select(c => c.Text));
        for (var i = 0; i < oneByOne.Length; i++) Assert.Equal(oneByOne[i].Vector, batch[i].Vector);
        Assert.Equal(encoder.GetEmbedding(["search files"])[0], oneByOne[2].Vector);

        var withHeaders = service.EmbedChunks(text, chunk => new ChunkWithHeader(chunk, "intro"), chunkSize: 17, overlap: 6);
        Assert.All(withHeaders, c => Assert.Equal("intro", c.Header));
        Assert.Equal(oneByOne[0].Vector, withHeaders[0].Vector);
    }
}

/// <summary>
/// The face app service and the text span store against a migrated database.
/// </summary>
public class FaceRecognitionAppServiceTests(BootedProfile profile) : IClassFixture<BootedProfile>
{
    private sealed class TextSpanMappingContributor : IDataAccessConfigurationContributor
    {
        public void Configure(NHibernate.Cfg.Configuration configuration, MappingConfiguration mappings) => mappings.FluentMappings.Add<TextSpanEmbeddingMap>();
    }

    [Fact]
    public async Task A_text_span_and_its_embedding_are_stored_and_read_back_through_the_text_span_map()
    {
        Assert.True(profile.Result.IsSuccess, profile.Result.ToString());
        var dir = Path.Combine(Path.GetTempPath(), "face-semantic-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        float[] vector;
        using (var encoder = new SentenceEncoder(new PreTrainedTokenizer(FaceAndSemanticTests.WriteTextModel(dir).GetVocabPath()), new EmbeddingModelLocation(dir)))
        {
            vector = encoder.GetEmbedding(["search files"])[0];
        }

        var services = new ServiceCollection();
        var container = new WindsorContainer();
        services.AddSingleton<IWindsorContainer>(container);
        services.AddLogging();
        services.AddSingleton<IDataAccessConfigurationContributor, TextSpanMappingContributor>();
        services.AddNHibernate(profile.DbConfig);
        using var _ = container;
        var factory = WindsorRegistrationHelper.CreateServiceProvider(container, services).GetRequiredService<ISessionFactory>();
        using (var session = factory.OpenSession())
        using (var transaction = session.BeginTransaction())
        {
            await session.SaveAsync(new VeltaZa.Backend.AI.Semantic.Embedding.EmbeddingData("file-9_sp_1", "/docs/readme.txt", 1, "file-9", "source-1", "search files", vector, ".txt"));
            await transaction.CommitAsync();
        }

        using (var session = factory.OpenSession())
        {
            var span = await session.GetAsync<VeltaZa.Backend.AI.Semantic.Embedding.EmbeddingData>("file-9_sp_1");
            Assert.Equal(("/docs/readme.txt", 1, "file-9", "source-1", "search files", ".txt"),
                (span.Path, span.Sequence, span.KnowledgeId, span.SourceId, span.Text, span.FileSystemExtension));
            Assert.Equal(vector, span.Vector);
        }
    }

    [Fact]
    public async Task Faces_and_the_faces_of_a_file_are_read_from_the_face_tables()
    {
        Assert.True(profile.Result.IsSuccess, profile.Result.ToString());
        await using (var connection = new NpgsqlConnection(profile.ConnectionString))
        {
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand("""
                insert into "tz_AI_Face" ("Id", "RepresentativeObservationId", "ObservationCount") values ('face-a', 'obs-1', 2), ('face-b', 'obs-3', 1);
                insert into "tz_AI_People" ("Id", "Name") values ('people-1', 'Ada');
                insert into "tz_AI_PeopleFace" ("PeopleId", "FaceId") values ('people-1', 'face-a');
                insert into "tz_AI_FaceObservation" ("Id", "FileId", "FaceId", "ObservationIndex", "DetectionScore", "BoxX", "BoxY", "BoxWidth", "BoxHeight")
                values ('obs-2', 'file-1', null, 1, 0.6, 50, 5, 20, 20),
                       ('obs-1', 'file-1', 'face-a', 0, 0.9, 10, 5, 30, 25),
                       ('obs-3', 'file-2', 'face-b', 0, 0.8, 0, 0, 10, 10);
                """, connection);
            await command.ExecuteNonQueryAsync();
        }

        var services = new ServiceCollection();
        var container = new WindsorContainer();
        services.AddSingleton<IWindsorContainer>(container);
        services.AddLogging();
        services.AddGlobalization(profile.ProfileDirectory, typeof(ApplicationServiceBase).Assembly);
        services.AddSingleton<IObjectMapper, UnusedObjectMapper>();
        services.AddNHibernate(profile.DbConfig);
        using var _ = container;
        var provider = WindsorRegistrationHelper.CreateServiceProvider(container, services);
        var service = new FaceRecognitionAppService(provider, []);

        var faces = await service.GetFaces();
        // a face's person, where it has one (the face's own id is no person)
        Assert.Equal(new[] { ("face-a", "Ada", "people-1", 2), ("face-b", null, null, 1) }, faces.Select(f => (f.Id, f.DisplayName, f.PeopleId, f.ObservationCount)));

        var subjects = await service.GetFileVisualSubjects("file-1");
        Assert.Equal("file-1", subjects.FileId);
        // In observation order; an observation of no face yet stands for itself.
        Assert.Equal(new[] { ("face-a", "obs-1", "Ada"), ("obs-2", "obs-2", null) }, subjects.Faces.Select(f => (f.Id, f.ObservationId, f.DisplayName)));
        Assert.Equal((10f, 5f, 30f, 25f, 0.9f), (subjects.Faces[0].BoxX, subjects.Faces[0].BoxY, subjects.Faces[0].BoxWidth, subjects.Faces[0].BoxHeight, subjects.Faces[0].DetectionScore));
        Assert.Empty((await service.GetFileVisualSubjects("no-such-file")).Faces);
        Assert.Empty(service.GetModelDefs());
    }
}

[Collection(nameof(ProcessStateCollection))]
public class FaceRecognitionRouteTests
{
    [Fact]
    public async Task The_started_program_lists_the_face_models_of_its_built_in_insightface_extension()
    {
        // The built-in extension's directory is the program's folder: its models lie under models/<name>.
        var extensionDirectory = Path.GetDirectoryName(typeof(InsightFaceExtension).Assembly.Location)!;
        var name = "tiny-face-" + Guid.NewGuid().ToString("N")[..8];
        FaceAndSemanticTests.WriteFaceModel(extensionDirectory, name);
        var profile = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            var defs = await client.GetFromJsonAsync<FaceModelDefinitionDto[]>("api/app/face-recognition/model-defs", new JsonSerializerOptions(JsonSerializerDefaults.Web));
            var def = Assert.Single(defs!, d => d.ModelType == name);
            Assert.Equal("InsightFace.FaceRecognition", def.Extension);
            Assert.Equal("Tiny face " + name, def.DisplayName);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(Path.Combine(extensionDirectory, "models", name), true);
        }
    }
}
