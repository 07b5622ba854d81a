using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using Priravio.Extensions;
using Priravio.Modular.Base;
using VeltaZa.AI;
using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Predictor;
using VeltaZa.Backend.AI;
using VeltaZa.Backend.Application.Startup;
using Wd14.ImageRecognition;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The image tagger pool (040 ImageRecognitionPredictorHost over 023's pool PredictorPool and its factory) and the text span
/// map in the program's NHibernate configuration (035 SemanticMappingContributor).
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class PredictorPoolTests
{
    private const string ModelName = "wd-ai3-tests";

    [Fact]
    public async Task Program_pools_the_installed_image_taggers_and_maps_the_text_spans()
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
            var pool = host.Services.GetRequiredService<ImageRecognitionPredictorHost>();
            Assert.Contains(TagModel.Create(typeof(Wd14PredictorProvider).Assembly, ModelName), pool.ModelKeys);
            var pooled = pool.GetPredictor(ModelName);
            Assert.NotNull(pooled);
            Assert.Same(pooled, pool.GetPredictor(ModelName));
            Assert.Equal(5, pooled.Predictor.GetTagLines().Count);
            Assert.Null(pool.GetPredictor("no-such-model"));

            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(120));
            Assert.Contains(host.Services.GetServices<IDataAccessConfigurationContributor>(), c => c is SemanticMappingContributor);
            Assert.NotNull(host.Services.GetRequiredService<ISessionFactory>().GetClassMetadata(typeof(VeltaZa.Backend.AI.Semantic.Embedding.EmbeddingData)));
        }
        finally
        {
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(120));
            await host.StopAsync();
            Directory.Delete(modelDirectory, true);
        }
    }

    /// <summary>A factory whose options the test sets (the GPU of the AI setting, on Windows).</summary>
    private sealed class SwitchableFactory(IEnumerable<IImagePredictorProvider> providers)
        : PredictorProviderRegistryBase<IImagePredictorProvider, IImageTagPredictor, ImageRecognitionPredictorOptions>(providers)
    {
        public ImageRecognitionPredictorOptions? Options { get; set; }

        protected override ImageRecognitionPredictorOptions? CreateOptions() => Options;
    }

    private sealed class Pool(PredictorProviderRegistryBase<IImagePredictorProvider, IImageTagPredictor, ImageRecognitionPredictorOptions> factory, PredictorCreationMode mode = PredictorCreationMode.Shared)
        : PredictorPool<IImagePredictorProvider, IImageTagPredictor, ImageRecognitionPredictorOptions>(factory, mode);

    private static Wd14PredictorProvider TinyProvider()
    {
        var extensionDirectory = TinyTagger.NewExtensionDirectory();
        TinyWd14Onnx.WriteWd14Model(Path.Combine(extensionDirectory, "models", "wd-tiny"), TinyTagger.Weights, TinyTagger.Csv);
        return new Wd14PredictorProvider(new ExtensionEnvironment<Wd14Extension>(extensionDirectory));
    }

    [Fact]
    public void Changed_options_rebuild_the_providers_and_the_pool_hands_out_a_new_predictor()
    {
        var factory = new SwitchableFactory([TinyProvider()]);
        var pool = new Pool(factory);

        var first = pool.GetPredictor("wd-tiny")!;
        Assert.Same(first, pool.GetPredictor("wd-tiny"));
        Assert.Equal(0, factory.GetOptionsVersion());

        factory.Options = new ImageRecognitionPredictorOptions(new GpuInfo(1, 0));
        Assert.Equal(1, factory.GetOptionsVersion());
        Assert.False(((IVersionedPredictor)first).IsAlive());
        var second = pool.GetPredictor("wd-tiny")!;
        Assert.NotSame(first, second);
        Assert.NotSame(first.Predictor, second.Predictor);

        // The same options again: nothing changes.
        factory.Options = new ImageRecognitionPredictorOptions(new GpuInfo(1, 0));
        Assert.Equal(1, factory.GetOptionsVersion());
        Assert.Same(second, pool.GetPredictor("wd-tiny"));

        pool.Clear();
        Assert.NotSame(second, pool.GetPredictor("wd-tiny"));
    }

    [Fact]
    public void A_model_key_names_its_predictors_assembly_and_a_dedicated_pool_has_its_own_predictor()
    {
        var provider = TinyProvider();
        var factory = new SwitchableFactory([provider]);
        var assembly = typeof(Wd14PredictorProvider).Assembly;

        Assert.Equal(assembly.GetName().Name + "/wd-tiny", TagModel.Create(assembly, "wd-tiny").GetKey());
        Assert.Equal("wd-tiny", TagModel.Create("wd-tiny").GetKey());
        Assert.NotNull(factory.CreatePooledPredictor(TagModel.Create(assembly, "wd-tiny"), PredictorCreationMode.Shared));
        Assert.Null(factory.CreatePooledPredictor(new TagModel("Other.Extension", "wd-tiny"), PredictorCreationMode.Shared));

        var shared = new Pool(factory).GetPredictor("wd-tiny")!;
        var dedicated = new Pool(factory, PredictorCreationMode.Dedicated).GetPredictor("wd-tiny")!;
        Assert.Same(provider.CreatePredictor("wd-tiny"), shared.Predictor);
        Assert.NotSame(shared.Predictor, dedicated.Predictor);
    }

    [Fact]
    public void A_sources_image_recognition_names_its_tag_models_and_turns_on_file_name_semantics()
    {
        var model = TagModel.Create(typeof(Wd14PredictorProvider).Assembly, "wd-tiny");
        var options = new VeltaZa.FileSystem.Contracts.FileResolveContentOptions
        {
            ImageRecognition = new VeltaZa.FileSystem.Contracts.ImageRecognitionResolveOptions { Enabled = true, ModelTypes = [model] },
            FaceRecognition = new VeltaZa.FileSystem.Contracts.FaceRecognitionResolveOptions { Enabled = false },
        };

        Assert.True(options.CanImageRecognition());
        Assert.False(options.CanFaceRecognition());
        Assert.True(options.CanAnyImageAnalysis());
        Assert.True(options.CanFileNameSemantic());
        Assert.False(options.CanFileContentSemantic());
        Assert.False(new VeltaZa.FileSystem.Contracts.FileResolveContentOptions().CanAnyFileSemantic());
        Assert.Equal(model, options.ImageRecognition.ModelTypes.Single());
    }
}
