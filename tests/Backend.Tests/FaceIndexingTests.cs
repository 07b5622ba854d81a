using System.Net.Http.Json;
using System.Text.Json;
using InsightFace.FaceRecognition;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using VeltaZa.Backend.AI.FaceRecognition;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Face recognition while indexing: the pictures of a source added with face recognition on go through the face predictor
/// (the tiny InsightFace-shaped model of <see cref="FaceAndSemanticTests.WriteFaceModel" />, its recognizer widened to the
/// 512 floats of the observation table); the faces are grouped, listed and answered per file.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class FaceIndexingTests
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    // 128x64: the tiny detector finds a face at the left (x 10..40) and one at the right (x 80..120)
    private static void WriteImage(string path, Rgb24 left, Rgb24 right)
    {
        using var image = new Image<Rgb24>(128, 64);
        for (var y = 0; y < 64; y++)
        for (var x = 0; x < 128; x++)
            image[x, y] = x < 64 ? left : right;
        image.SaveAsPng(path);
    }

    private static readonly string ExtensionDirectory = Path.GetDirectoryName(typeof(InsightFaceExtension).Assembly.Location)!;

    private static string WriteModel()
    {
        var model = "tiny-face-" + Guid.NewGuid().ToString("N")[..8];
        FaceAndSemanticTests.WriteFaceModel(ExtensionDirectory, model);
        // the recognizer embeds a crop's mean colour into 512 floats: red, green and blue each on every third one
        new TinyOnnx()
            .Input("data", TinyOnnx.Float, 1, 3, 112, 112)
            .Initializer("w", [3, 512], Enumerable.Range(0, 3 * 512).Select(i => i / 512 == i % 512 % 3 ? 1f : 0f).ToArray())
            .Node("GlobalAveragePool", ["data"], ["pooled"])
            .Node("Flatten", ["pooled"], ["flat"], ("axis", 1))
            .Node("MatMul", ["flat", "w"], ["embedding"])
            .Output("embedding", TinyOnnx.Float, 1, 512)
            .Save(Path.Combine(ExtensionDirectory, "models", model, "recognizer.onnx"));
        return model;
    }

    [Fact]
    public async Task The_started_program_finds_groups_and_answers_the_faces_of_a_sources_pictures_when_the_source_asks_for_them()
    {
        var model = WriteModel();
        var folder = Directory.CreateTempSubdirectory("face-index").FullName;
        var (a1, a2, b) = (Path.Combine(folder, "a1.png"), Path.Combine(folder, "a2.png"), Path.Combine(folder, "b.png"));
        WriteImage(a1, new Rgb24(255, 0, 0), new Rgb24(0, 0, 255));
        File.Copy(a1, a2);
        WriteImage(b, new Rgb24(0, 255, 0), new Rgb24(0, 255, 0));
        var plain = Directory.CreateTempSubdirectory("face-index-plain").FullName;
        var p = Path.Combine(plain, "p.png");
        WriteImage(p, new Rgb24(255, 255, 0), new Rgb24(255, 0, 255));
        var profile = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        API.Query.DataModels.Subscription kept = null;
        try
        {
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(60));
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            async Task Add(object input)
            {
                var added = await client.PostAsJsonAsync("api/search-sources/add", input);
                for (var i = 0; i < 60 && !added.IsSuccessStatusCode; i++)
                {
                    await Task.Delay(500); // the database may still be starting
                    added = await client.PostAsJsonAsync("api/search-sources/add", input);
                }
                Assert.True(added.IsSuccessStatusCode, await added.Content.ReadAsStringAsync());
            }

            await Add(new { path = plain });
            await Add(new
            {
                path = folder,
                contentResolveOptions = new
                {
                    faceRecognition = new { enabled = true, detectionThreshold = 0.5, modelTypes = new[] { new { extension = "InsightFace.FaceRecognition", modelType = model } } }
                }
            });
            var registry = host.Services.GetRequiredService<FileSystemSourceRegistry>();
            for (var i = 0; i < 150 && new[] { folder, plain }.Any(f => registry.FindSourceByDirectory(f, false)?.Status != FileSystemSourceStatus.Completed); i++)
            {
                await Task.Delay(200);
            }

            await using var dataSource = NpgsqlDataSource.Create(BootedProfile.ReadConnectionString(Path.Combine(profile, "db.config")));
            async Task<string> FileId(string path)
            {
                await using var command = dataSource.CreateCommand("select \"Id\" from \"tz_FileSystem\" where \"Path\" = $1");
                command.Parameters.AddWithValue(path);
                return (string)await command.ExecuteScalarAsync();
            }

            async Task<FaceObservationDto[]> Subjects(string path) =>
                (await client.GetFromJsonAsync<FileVisualSubjectsDto>("api/app/face-recognition/file-visual-subjects/" + await FileId(path), Json))!.Faces;

            // the two copies: the red face and the blue one, the same two faces; the green picture: one face seen twice
            var (s1, s2, sb) = (await Subjects(a1), await Subjects(a2), await Subjects(b));
            Assert.Equal(2, s1.Length);
            Assert.Equal(s1.Select(f => f.FaceId), s2.Select(f => f.FaceId));
            Assert.NotEqual(s1[0].FaceId, s1[1].FaceId);
            Assert.Equal((10f, 5f, 30f, 25f, 0.9f), (s1[0].BoxX, s1[0].BoxY, s1[0].BoxWidth, s1[0].BoxHeight, s1[0].DetectionScore));
            Assert.Equal(2, sb.Length);
            Assert.Equal(sb[0].FaceId, sb[1].FaceId);
            Assert.DoesNotContain(sb[0].FaceId, s1.Select(f => f.FaceId));

            var faces = await client.GetFromJsonAsync<FaceDto[]>("api/app/face-recognition/faces", Json);
            Assert.Equal(new[] { 2, 2, 2 }, faces!.Select(f => f.ObservationCount));
            Assert.Equal(new[] { s1[0].FaceId, s1[1].FaceId, sb[0].FaceId }.OrderBy(x => x), faces.Select(f => f.Id).OrderBy(x => x));

            // api/Search/SearchTree by the red face (a VisualSubject leaf of kind Face, as the face self-test suite asks):
            // the two copies, not the green picture (a paid subscription for this search: the test run's programs share
            // the trial's 50 searches)
            var subscriptions = host.Services.GetRequiredService<ISubscriptionStore>();
            await subscriptions.InitializeAsync(null!);
            kept = subscriptions.GetSubscription();
            subscriptions.SetSubscription(new API.Query.DataModels.Subscription(kept.Id, null, "Pro", kept.StartDateUtc, DateTime.UtcNow.AddDays(1), null));
            var search = await client.PostAsJsonAsync("api/Search/SearchTree", new
            {
                query = new { kind = 20, visualSubject = new { id = s1[0].FaceId, kind = 0 } },
                pagination = new { skipCount = 0, takeCount = 10 },
            });
            Assert.True(search.IsSuccessStatusCode, await search.Content.ReadAsStringAsync());
            var found = JsonDocument.Parse(await search.Content.ReadAsStringAsync()).RootElement.GetProperty("items").EnumerateArray()
                .Select(item => (item.GetProperty("fullPath").GetString(), item.GetProperty("id").GetString())).ToArray();
            Assert.Equal(new[] { (a1, await FileId(a1)), (a2, await FileId(a2)) }, found);

            // the source added without the option: no face
            Assert.Empty(await Subjects(p));

            // a deleted picture's observations leave: the red and blue faces keep one observation each
            File.Delete(a2);
            for (var i = 0; i < 100 && (await client.GetFromJsonAsync<FaceDto[]>("api/app/face-recognition/faces", Json))!.Sum(f => f.ObservationCount) != 5; i++)
            {
                if (i % 20 == 0) // in case the folder's watcher was not started yet when the picture went: a change scan finds it
                {
                    (await client.PostAsJsonAsync("api/FileSystemSource/ChangeScan", new { directory = folder })).EnsureSuccessStatusCode();
                }

                await Task.Delay(300);
            }

            faces = await client.GetFromJsonAsync<FaceDto[]>("api/app/face-recognition/faces", Json);
            Assert.Equal(new[] { 2, 1, 1 }, faces!.Select(f => f.ObservationCount));
            Assert.Equal(s1.Select(f => f.FaceId), (await Subjects(a1)).Select(f => f.FaceId));
        }
        finally
        {
            if (kept != null) host.Services.GetRequiredService<ISubscriptionStore>().SetSubscription(kept);
            await host.StopAsync();
            Directory.Delete(Path.Combine(ExtensionDirectory, "models", model), true);
            Directory.Delete(folder, true);
            Directory.Delete(plain, true);
        }
    }

    [Fact]
    public async Task The_face_self_test_adds_its_source_through_the_source_app_service_finds_and_searches_the_faces_and_removes_it()
    {
        var model = WriteModel();
        var image = Path.Combine(Directory.CreateTempSubdirectory("face-self-test").FullName, "two-faces.png");
        WriteImage(image, new Rgb24(255, 0, 0), new Rgb24(0, 0, 255));
        Environment.SetEnvironmentVariable("TZ_FACE_TEST_IMAGE", image);
        var port = StartupTests.FreePort();
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        var subscriptions = host.Services.GetRequiredService<ISubscriptionStore>();
        API.Query.DataModels.Subscription kept = null;
        try
        {
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(60));
            await subscriptions.InitializeAsync(null!);
            kept = subscriptions.GetSubscription(); // the search by face: paid (the test run's programs share the trial's searches)
            subscriptions.SetSubscription(new API.Query.DataModels.Subscription(kept.Id, null, "Pro", kept.StartDateUtc, DateTime.UtcNow.AddDays(1), null));
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            var started = await client.PostAsJsonAsync("api/app/self-test/run", new { mode = 0, scenarioIds = new[] { "face-recognition-pipeline" } });
            var runId = JsonDocument.Parse(await started.Content.ReadAsStringAsync()).RootElement.GetProperty("runId").GetString();
            JsonElement run = default;
            for (var i = 0; i < 600 && (i == 0 || run.GetProperty("completedAtUtc").ValueKind == JsonValueKind.Null); i++)
            {
                await Task.Delay(250);
                using var detail = await client.PostAsync($"api/app/self-test/run-scenario?scenarioName={runId}", null);
                run = JsonDocument.Parse(await detail.Content.ReadAsStringAsync()).RootElement.Clone();
            }

            var steps = Assert.Single(run.GetProperty("scenarios").EnumerateArray()).GetProperty("steps").EnumerateArray()
                .Select(step => (step.GetProperty("stepId").GetString(), step.GetProperty("status").GetInt32(), step.GetProperty("message").GetString()));
            var succeeded = (int)VeltaZa.Backend.App.Modules.SelfTest.SelfTestStepStatus.Succeeded;
            Assert.Equal(new[] { "add-source", "wait-faces", "search-tree", "file-visual-subjects" }.Select(id => (id, succeeded, (string)null)),
                steps.Select(step => (step.Item1, step.Item2, step.Item2 == succeeded ? null : step.Item3)));
            Assert.Equal((int)VeltaZa.Backend.App.Modules.SelfTest.SelfTestRunStatus.Succeeded, run.GetProperty("status").GetInt32());
            // the scenario removed its source (ISourceController.RemoveSource with the id CreateSourceAsync answered)
            Assert.Equal("[]", await (await client.PostAsJsonAsync("api/search-sources/get", new { })).Content.ReadAsStringAsync());
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ_FACE_TEST_IMAGE", null);
            if (kept != null) subscriptions.SetSubscription(kept);
            await host.StopAsync();
            Directory.Delete(Path.Combine(ExtensionDirectory, "models", model), true);
            Directory.Delete(Path.GetDirectoryName(image)!, true);
        }
    }
}
