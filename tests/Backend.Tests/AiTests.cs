using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.ErrorHandling;
using Priravio.Extensions;
using Priravio.Startup;
using SkiaSharp;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Onnx;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.AI.Windows;
using VeltaZa.Indexing.Contracts;
using Wd14.ImageRecognition;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Writes tiny ONNX models (protobuf by hand: ModelProto, GraphProto, NodeProto, TensorProto, ValueInfoProto) and the
/// WD14 tagger folder (model.onnx + selected_tags-CN.csv) the WD14 predictor reads.
/// </summary>
internal static class TinyWd14Onnx
{
    /// <summary>
    /// A WD14-shaped tagger: input "input" [N,448,448,3] (BGR, 0..255), output "output" [N,tags] =
    /// Sigmoid(MatMul(ReduceMean(input, axes 1,2), weights[3,tags])).
    /// </summary>
    public static byte[] Wd14Tagger(float[,] weights)
    {
        int tags = weights.GetLength(1);
        var data = new List<float>();
        for (var channel = 0; channel < 3; channel++)
            for (var tag = 0; tag < tags; tag++)
                data.Add(weights[channel, tag]);

        var graph = new Proto()
            .Message(1, Node(["input"], ["pooled"], "ReduceMean", new Proto().String(1, "axes").Varint(20, 7).Varint(8, 1).Varint(8, 2),
                new Proto().String(1, "keepdims").Varint(20, 2).Varint(3, 0)))
            .Message(1, Node(["pooled", "weights"], ["logits"], "MatMul"))
            .Message(1, Node(["logits"], ["output"], "Sigmoid"))
            .String(2, "wd14-tiny")
            .Message(5, new Proto().Varint(1, 3).Varint(1, tags).Varint(2, 1).String(8, "weights")
                .Bytes(9, data.SelectMany(BitConverter.GetBytes).ToArray()))
            .Message(11, ValueInfo("input", [null, 448, 448, 3]))
            .Message(12, ValueInfo("output", [null, tags]));
        return new Proto().Varint(1, 7).Message(8, new Proto().String(1, "").Varint(2, 13)).Message(7, graph).ToArray();
    }

    public static string WriteWd14Model(string modelDirectory, float[,] weights, string csv)
    {
        Directory.CreateDirectory(modelDirectory);
        File.WriteAllBytes(Path.Combine(modelDirectory, WdModelUtility.ModelFileName), Wd14Tagger(weights));
        File.WriteAllText(Path.Combine(modelDirectory, WdPredictorVocab.LABEL_FILENAME), csv);
        return modelDirectory;
    }

    /// <summary>A solid square PNG of the colour (r, g, b).</summary>
    public static byte[] Png(byte r, byte g, byte b, int size = 32)
    {
        using var bitmap = new SKBitmap(size, size);
        bitmap.Erase(new SKColor(r, g, b));
        using var image = SKImage.FromBitmap(bitmap);
        using var encoded = image.Encode(SKEncodedImageFormat.Png, 100);
        return encoded.ToArray();
    }

    private static Proto Node(string[] inputs, string[] outputs, string opType, params Proto[] attributes)
    {
        var node = new Proto();
        foreach (var input in inputs) node.String(1, input);
        foreach (var output in outputs) node.String(2, output);
        node.String(3, opType + "_" + outputs[0]).String(4, opType);
        foreach (var attribute in attributes) node.Message(5, attribute);
        return node;
    }

    private static Proto ValueInfo(string name, long?[] dims)
    {
        var shape = new Proto();
        foreach (var dim in dims)
            shape.Message(1, dim is { } value ? new Proto().Varint(1, value) : new Proto().String(2, "batch"));
        var tensorType = new Proto().Varint(1, 1).Message(2, shape);
        return new Proto().String(1, name).Message(2, new Proto().Message(1, tensorType));
    }

    private sealed class Proto
    {
        private readonly MemoryStream _stream = new();

        public Proto Varint(int field, long value)
        {
            WriteVarint((ulong)(field << 3));
            WriteVarint((ulong)value);
            return this;
        }

        public Proto Bytes(int field, byte[] bytes)
        {
            WriteVarint((ulong)((field << 3) | 2));
            WriteVarint((ulong)bytes.Length);
            _stream.Write(bytes);
            return this;
        }

        public Proto String(int field, string value) => Bytes(field, Encoding.UTF8.GetBytes(value));

        public Proto Message(int field, Proto message) => Bytes(field, message.ToArray());

        public byte[] ToArray() => _stream.ToArray();

        private void WriteVarint(ulong value)
        {
            while (value >= 0x80)
            {
                _stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }

            _stream.WriteByte((byte)value);
        }
    }
}

/// <summary>A tiny WD14 tagger: tags scored from the image's mean B, G, R.</summary>
internal static class TinyTagger
{
    public const string Csv = """
        tag_id,name,category,count,cn
        0,general,9,100,一般
        1,blue_sky,0,50,蓝天|天空
        2,1girl,0,40,
        3,red_flower,0,30,红花
        4,some_character,4,20,

        """;

    /// <summary>Rows B, G, R; columns the tags of <see cref="Csv"/>. A blue image (B 255): general 0.93, blue sky 0.99,
    /// 1girl 0.99 (skipped by the predictor), red flower 0.006, the character 0.07.</summary>
    public static readonly float[,] Weights =
    {
        { 0.01f, 0.02f, 0.02f, -0.02f, -0.01f },
        { 0.01f, 0f, 0f, 0f, 0f },
        { 0.01f, 0f, 0f, 0.02f, 0f },
    };

    public static string NewExtensionDirectory()
    {
        return Path.Combine(Path.GetTempPath(), "backend-tests", "ai-" + Guid.NewGuid().ToString("N"), "Wd14.ImageRecognition.Predictor", "backend");
    }
}

/// <summary>
/// AI device and settings, and image tagging, through the started program's HTTP routes.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class AiHostTests
{
    private const string ModelName = "wd-ai-tests";

    [Fact]
    public async Task Program_answers_the_ai_setting_and_device_routes_and_tags_an_uploaded_image()
    {
        var profile = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        var modelDirectory = Path.Combine(AppContext.BaseDirectory, "App_Data", "Resource", "Extensions",
            ImageRecognitionPredictorConst.DefaultPredictorName, "backend", "models", ModelName);
        TinyWd14Onnx.WriteWd14Model(modelDirectory, TinyTagger.Weights, TinyTagger.Csv);
        using var host = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" }).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };

            // AI setting: stored in the profile and read back.
            var set = await client.PostAsJsonAsync("api/app/ai/setting/set-device-automatically", new { gpu = new { enabled = false } });
            Assert.Equal(HttpStatusCode.OK, set.StatusCode);
            using (var setting = JsonDocument.Parse(await client.GetStringAsync("api/app/ai/setting/device")))
            {
                Assert.False(setting.RootElement.GetProperty("gpu").GetProperty("enabled").GetBoolean());
            }

            Assert.True(File.Exists(Path.Combine(profile, AIModule.SettingsFolderName, "AI.Default.json")));

            // A GPU asked for where there is none (no DXGI off Windows): refused, the stored setting stays.
            var refused = await client.PostAsJsonAsync("api/app/ai/setting/set-device-automatically", new { gpu = new { enabled = true } });
            Assert.NotEqual(HttpStatusCode.OK, refused.StatusCode);
            Assert.Contains("未找到合适的GPU设备", await refused.Content.ReadAsStringAsync());
            Assert.Contains("\"enabled\":false", await client.GetStringAsync("api/app/ai/setting/device"));

            // AI devices: the CPU; no GPU off Windows.
            var devices = await client.PostAsync("api/app/ai/device/gpu-device-eval?runTest=false", null);
            Assert.Equal(HttpStatusCode.OK, devices.StatusCode);
            using (var json = JsonDocument.Parse(await devices.Content.ReadAsStringAsync()))
            {
                var cpu = json.RootElement.GetProperty("cpu").GetProperty("device").GetProperty("hardware");
                Assert.Equal(Environment.ProcessorCount, cpu.GetProperty("processorCount").GetInt32());
                Assert.Equal(0, json.RootElement.GetProperty("gpus").GetArrayLength());
            }

            // Image tagging: its endpoint registered at the start (Plugin), the model in the WD14 extension's models folder,
            // an uploaded blue image.
            var conventions = (Priravio.AspNetCore.Mvc.Conventions.ServiceConventionFacade)host.Services
                .GetRequiredService<Priravio.ServiceConvention.IServiceConventionRegistry>();
            Assert.Equal("ImageRecognitionAppService",
                conventions.FindDescription(typeof(VeltaZa.AI.ImageRecognition.ImageRecognitionAppService))?.ServiceName);
            var defs = await client.GetStringAsync("api/app/image-recognition/model-defs");
            Assert.Contains(ModelName, defs);

            using var form = new MultipartFormDataContent();
            var image = new ByteArrayContent(TinyWd14Onnx.Png(0, 0, 255));
            image.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            form.Add(image, "file", "blue.png");
            var tagged = await client.PostAsync($"api/app/image-recognition/generate-tags-by-file?type={ModelName}", form);
            var body = await tagged.Content.ReadAsStringAsync();
            Assert.True(tagged.StatusCode == HttpStatusCode.OK, body);
            using var result = JsonDocument.Parse(body);
            var tags = result.RootElement.GetProperty("tags").EnumerateArray().Select(tag => tag.GetProperty("tag").GetString()).ToList();
            Assert.Equal(new[] { "一般", "蓝天", "天空" }, tags);
        }
        finally
        {
            // The boot (the profile's database) runs beside the host: it ends before the host stops, as it does for the
            // other tests of the running program.
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(120));
            await host.StopAsync();
            Directory.Delete(modelDirectory, true);
        }
    }
}

public class AiTests
{
    private static WdPredictor NewPredictor(out string directory)
    {
        directory = TinyWd14Onnx.WriteWd14Model(Path.Combine(TinyTagger.NewExtensionDirectory(), "models", "tiny"), TinyTagger.Weights, TinyTagger.Csv);
        return new WdPredictor(directory);
    }

    [Fact]
    public void Wd14_predictor_keeps_the_tags_over_the_threshold_with_their_translations_and_skips_people_counts()
    {
        using var predictor = NewPredictor(out _);
        using var blue = new MemoryStream(TinyWd14Onnx.Png(0, 0, 255));

        using var result = predictor.Predict(blue, 0.2f);

        var tags = result.Tags.ToList();
        Assert.Equal(new[] { "general", "blue sky", "blue sky" }, tags.Select(tag => tag.TagCode));
        Assert.Equal(new[] { "一般", "蓝天", "天空" }, tags.Select(tag => tag.Tag));
        Assert.InRange(tags[1].Ratio, 0.99f, 1f);
        Assert.DoesNotContain(tags, tag => tag.TagCode == "1girl");
    }

    [Fact]
    public void Wd14_predictor_drops_tags_under_a_higher_threshold_and_reads_the_image_as_bgr()
    {
        using var predictor = NewPredictor(out _);

        using var blueStrict = predictor.Predict(new MemoryStream(TinyWd14Onnx.Png(0, 0, 255)), 0.95f);
        Assert.Equal(new[] { "蓝天", "天空" }, blueStrict.Tags.Select(tag => tag.Tag));

        using var red = predictor.Predict(new MemoryStream(TinyWd14Onnx.Png(255, 0, 0)), 0.6f);
        Assert.Equal(new[] { "一般", "红花" }, red.Tags.Select(tag => tag.Tag));
    }

    [Fact]
    public void Wd14_vocab_sorts_the_label_file_by_category()
    {
        var directory = TinyWd14Onnx.WriteWd14Model(Path.Combine(TinyTagger.NewExtensionDirectory(), "models", "tiny"), TinyTagger.Weights, TinyTagger.Csv);

        var vocab = new WdPredictorVocab(Path.Combine(directory, WdPredictorVocab.LABEL_FILENAME));

        Assert.Equal(new[] { "general", "blue sky", "1girl", "red flower", "some character" }, vocab.TagNames);
        Assert.Equal(new[] { "蓝天", "天空" }, vocab.TagLines[1].Translations);
        Assert.Null(vocab.TagLines[2].Translations);
        Assert.Equal(4, vocab.CharacterIndexes[4]);
        Assert.Equal(0, vocab.RatingIndexes[0]);
    }

    [Fact]
    public void Wd14_provider_lists_the_model_folders_that_hold_a_model_and_refuses_before_init()
    {
        var extensionDirectory = TinyTagger.NewExtensionDirectory();
        TinyWd14Onnx.WriteWd14Model(Path.Combine(extensionDirectory, "models", "wd-tiny"), TinyTagger.Weights, TinyTagger.Csv);
        Directory.CreateDirectory(Path.Combine(extensionDirectory, "models", "empty"));
        var provider = new Wd14PredictorProvider(new ExtensionEnvironment<Wd14Extension>(extensionDirectory));

        Assert.Equal(new[] { "wd-tiny" }, provider.GetDefinitions().Select(def => def.ModelName.Name));
        Assert.Throws<ComponentNotInitializedException>(() => provider.CreatePredictor("wd-tiny"));

        provider.Init();
        var predictor = provider.CreatePredictor("wd-tiny");
        Assert.Same(predictor, provider.CreatePredictor("wd-tiny"));
        Assert.Equal(5, predictor.GetTagLines().Count);
    }

    [Fact]
    public void Tagger_manager_takes_the_model_asked_for_and_answers_none_for_an_unknown_one()
    {
        var extensionDirectory = TinyTagger.NewExtensionDirectory();
        TinyWd14Onnx.WriteWd14Model(Path.Combine(extensionDirectory, "models", "wd-tiny"), TinyTagger.Weights, TinyTagger.Csv);
        var provider = new Wd14PredictorProvider(new ExtensionEnvironment<Wd14Extension>(extensionDirectory));
        var settings = new AiSettingRepository(Path.Combine(Path.GetTempPath(), "backend-tests", "ai-" + Guid.NewGuid().ToString("N")));
        var manager = new VeltaZa.AI.ImageRecognition.ImageRecognitionPredictorRegistry(new IImagePredictorProvider[] { provider }, new GpuInfoService(new ServiceCollection().BuildServiceProvider(), new AiSettingsAccessor(settings), NullLogger<GpuInfoService>.Instance));

        var definition = Assert.Single(manager.GetDefinitions());
        Assert.Equal("Wd14.ImageRecognition.Predictor", definition.ExtensionName);
        Assert.Equal("wd-tiny", definition.Name);
        Assert.Null(manager.GetImageTagPredictor("no-such-model"));
        Assert.NotNull(manager.GetImageTagPredictor("wd-tiny"));
        Assert.Same(manager.GetImageTagPredictor("wd-tiny"), manager.GetCurrentPredict());
    }

    [Fact]
    public void Onnx_session_asked_for_a_gpu_without_directml_runs_on_the_cpu_and_keeps_the_gpu_error()
    {
        var directory = TinyWd14Onnx.WriteWd14Model(Path.Combine(TinyTagger.NewExtensionDirectory(), "models", "tiny"), TinyTagger.Weights, TinyTagger.Csv);

        var result = OnnxModelUtility.CreateSession(Path.Combine(directory, WdModelUtility.ModelFileName), 0);

        using var session = result.Session;
        Assert.False(result.GpuEnabled);
        Assert.NotNull(result.GpuException);
        Assert.Equal(new[] { -1, 448, 448, 3 }, session.InputMetadata["input"].Dimensions);
    }

    [Fact]
    public async Task Ai_setting_is_stored_under_its_component_name_and_a_new_one_is_answered_when_none_is_stored()
    {
        var directory = Path.Combine(Path.GetTempPath(), "backend-tests", "ai-" + Guid.NewGuid().ToString("N"));
        var repository = new AiSettingRepository(directory);

        Assert.Null(repository.Get<AISetting>().Gpu);

        await repository.SetAsync(new AISetting { Gpu = new GpuSetting { Enabled = true, DeviceId = 1 } });

        Assert.True(File.Exists(Path.Combine(directory, "AI.Default.json")));
        Assert.Equal(new GpuSetting { Enabled = true, DeviceId = 1 }, new AiSettingRepository(directory).Get<AISetting>().Gpu);
    }

    [Fact]
    public async Task Ai_setting_stored_reaches_its_subscribers_with_the_one_stored_before_until_they_unsubscribe()
    {
        var repository = new AiSettingRepository(Path.Combine(Path.GetTempPath(), "backend-tests", "ai-" + Guid.NewGuid().ToString("N")));
        var settings = new AiSettingsAccessor(repository);
        var changes = new List<SettingChange<AISetting>>();
        var subscription = settings.Subscribe(changes.Add);

        await repository.SetAsync(new AISetting { Gpu = new GpuSetting { Enabled = true, DeviceId = 1 } });
        Assert.True(settings.IsEnabled);
        Assert.Equal(1, settings.GetDeviceId());
        await repository.SetAsync(new AISetting { Gpu = new GpuSetting { Enabled = false, DeviceId = 1 } });
        subscription.Dispose();
        await repository.SetAsync(new AISetting());

        Assert.Equal(2, changes.Count);
        Assert.Null(changes[0].OldValue.Gpu);
        Assert.Equal(new GpuSetting { Enabled = true, DeviceId = 1 }, changes[1].OldValue.Gpu);
        Assert.False(changes[1].NewValue.Gpu!.Enabled);
        Assert.Null(settings.GetDeviceId());
    }

    [Fact]
    public async Task Gpu_info_service_on_a_machine_without_the_gpu_set_answers_none_and_the_device_snapshot_keeps_the_gpu_off()
    {
        var repository = new AiSettingRepository(Path.Combine(Path.GetTempPath(), "backend-tests", "ai-" + Guid.NewGuid().ToString("N")));
        await repository.SetAsync(new AISetting { Gpu = new GpuSetting { Enabled = true, DeviceId = 7 } });
        using var service = new GpuInfoService(new ServiceCollection().BuildServiceProvider(), new AiSettingsAccessor(repository), NullLogger<GpuInfoService>.Instance);

        await service.InitAsync(null!);
        await repository.SetAsync(new AISetting { Gpu = new GpuSetting { Enabled = true, DeviceId = 8 } });

        Assert.Null(service.GetConfiguredGpuInfo());
        var snapshot = new GpuDeviceInfoEnhancer(service).Enhance(new DeviceInfoSnapshot(4, MemorySize.Unknown, MemorySize.Unknown, true, new GpuResourceInfo(8, MemorySize.FromByte(1))));
        Assert.False(snapshot.GpuEnabled);
        Assert.Null(snapshot.WorkGpu);
        Assert.Equal("SpecifiedGpuDeviceNotFound", Assert.Throws<BusinessException>(() => service.eval_li(8)).Code);
    }

    [Fact]
    public void Device_test_needs_a_predication_tester_and_times_or_keeps_the_error_of_its_trial_run()
    {
        var without = new DeviceEval(new ServiceCollection().BuildServiceProvider(), NullLogger<DeviceEval>.Instance);
        var error = Assert.Throws<BusinessException>(() => without.TestBestDevice());
        Assert.Equal("PredicationTesterNotFound", error.Code);
        Assert.Null(without.AvailableDevice(false).Cpu.Result);
        Assert.Null(without.TestAvailableDevice());

        var tester = new RecordingTester();
        var with = new DeviceEval(new ServiceCollection().AddSingleton<IPredicationTester>(tester).BuildServiceProvider(), NullLogger<DeviceEval>.Instance);
        var report = with.TestBestDevice();
        Assert.Null(report.Gpu);
        Assert.NotNull(report.Cpu.Result);
        Assert.Null(report.Cpu.Result.Exception);
        Assert.Equal(ExecutionDeviceType.Cpu, Assert.Single(tester.Devices).Type);

        tester.Failure = new InvalidOperationException("model missing");
        Assert.Same(tester.Failure, with.TestBestDevice().Cpu.Result.Exception);
        Assert.Throws<BusinessException>(() => with.GetDeviceInfo(0));
    }

    [Fact]
    public void Device_answer_names_the_cpu_as_best_when_there_is_no_gpu()
    {
        var eval = new DeviceEval(new ServiceCollection().BuildServiceProvider(), NullLogger<DeviceEval>.Instance);

        var info = DeviceEvalInfo2.Create(eval.AvailableDevice(false));

        Assert.Null(info.Gpu);
        Assert.Empty(info.Gpus);
        Assert.Equal(ExecutionDeviceType.Cpu, info.Best.DeviceType);
        Assert.Equal(Environment.ProcessorCount, info.Cpu.Device.Hardware.ProcessorCount);
    }

    private sealed class RecordingTester : IPredicationTester
    {
        public List<ExecutionDeviceInfo> Devices { get; } = new();

        public Exception? Failure { get; set; }

        public void Predicate(ExecutionDeviceInfo deviceInfo, int batchSize, Action? readyCallback = null)
        {
            Devices.Add(deviceInfo);
            readyCallback?.Invoke();
            if (Failure != null) throw Failure;
        }
    }
}
