using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Globalization;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// Localization (042): texts read from <c>App_Data/Resource/Localization/&lt;culture&gt;.json</c> under a root folder, looked up
/// for a culture and a type's assembly; a key no file translates falls back to the default culture's text, then to the key.
/// </summary>
public class LocalizationTests
{
    private static readonly Assembly TestAssembly = typeof(LocalizationTests).Assembly;

    private static string NewRoot(params (string Culture, string Json)[] files)
    {
        var root = Path.Combine(Path.GetTempPath(), "backend-tests", "l10n-" + Guid.NewGuid().ToString("N"));
        var folder = Path.Combine(root, "App_Data", "Resource", "Localization");
        Directory.CreateDirectory(folder);
        foreach (var (culture, json) in files)
        {
            File.WriteAllText(Path.Combine(folder, culture + ".json"), json);
        }

        return root;
    }

    private const string ZhCn = """{ "items": { "Save": "保存", "Hello {0}": "你好 {0}", "OnlyDefault": "仅默认" } }""";
    private const string EnUs = """{ "items": { "Save": "Save it", "Hello {0}": "Hello, {0}!" } }""";

    private static ServiceProvider Services(string root)
    {
        var services = new ServiceCollection();
        services.AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
        services.AddSingleton(typeof(ILogger<>), typeof(Logger<>));
        services.AddGlobalization(root, TestAssembly);
        return services.BuildServiceProvider();
    }

    [Fact]
    public void Localizer_reads_the_culture_file_and_falls_back_to_the_default_culture_then_to_the_key()
    {
        using var provider = Services(NewRoot(("zh-CN", ZhCn), ("en-US", EnUs)));
        using var scope = provider.CreateScope();
        var factory = scope.ServiceProvider.GetRequiredService<ILocalizerFactory>();

        var en = factory.CreateLocalizer(Culture.Get("en-US"), typeof(LocalizationTests));
        Assert.Equal("Save it", en.GetString("Save"));
        Assert.Equal("Hello, Ann!", en["Hello {0}", "Ann"]);
        // en-US has no text for this key: the default culture's (zh-CN) is used.
        Assert.Equal("仅默认", en.GetString("OnlyDefault"));
        // No file has the key: the key is its own text (formatted with the arguments).
        Assert.Equal("Missing", en.GetString("Missing"));
        Assert.Equal("Missing 3", en.GetString("Missing {0}", 3));

        // A culture without a file gets the default culture's texts.
        var fr = factory.CreateLocalizer(Culture.Get("fr-FR"), typeof(LocalizationTests));
        Assert.Equal("保存", fr.GetString("Save"));

        // The app-service form: ILocalize<T> in the current culture.
        var previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        try
        {
            var typed = scope.ServiceProvider.GetRequiredService<ILocalize<LocalizationTests>>();
            Assert.Equal("Save it", typed["Save"]);
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }

    [Fact]
    public void Missing_resource_folder_gives_the_key()
    {
        var root = Path.Combine(Path.GetTempPath(), "backend-tests", "l10n-none-" + Guid.NewGuid().ToString("N"));
        using var provider = Services(root);
        using var scope = provider.CreateScope();
        var localizer = scope.ServiceProvider.GetRequiredService<ILocalizerFactory>()
            .CreateLocalizer(Culture.Default, typeof(LocalizationTests));

        Assert.Equal("Save", localizer.GetString("Save"));
        Assert.Equal("a 1 b", localizer.GetString("a {0} b", 1));
        Assert.Equal("Save", localizer.Localize("Save"));
    }

    [Fact]
    public async Task LocalizationManager_gets_the_texts_of_a_culture_and_type_and_accepts_cultures_it_holds()
    {
        var root = NewRoot(("zh-CN", ZhCn), ("en-US", EnUs));
        var manager = new LocalizationManager(NullLogger<LocalizationManager>.Instance);
        await manager.InitializeAsync(new[] { new LocalizerFactoryExtension(TestAssembly, new DirectoryInfo(root)) });

        var en = manager.Get(Culture.Get("en-US"), typeof(LocalizationTests));
        Assert.Equal("Save it", en["Save"]);
        Assert.Equal("Missing", en["Missing"]);
        Assert.True(manager.Contains(Culture.Get("zh-CN"), typeof(LocalizationTests)));
        Assert.Null(manager.Get(Culture.Get("fr-FR"), typeof(LocalizationTests)));
        // Another assembly has no texts.
        Assert.False(manager.Contains(Culture.Get("en-US"), typeof(string)));

        // Accept-Language style candidates: parameters after ';' are dropped, the first culture the manager holds wins.
        var accepted = CultureEvaluator.EvaluateGlobalLocalizationType(manager, typeof(LocalizationTests),
            new[] { "fr-FR;q=0.9", "not a culture", "en-US;q=0.8", "zh-CN" });
        Assert.Equal(Culture.Get("en-US"), accepted);
        Assert.Null(CultureEvaluator.EvaluateGlobalLocalizationType(manager, typeof(LocalizationTests), new[] { "de-DE" }));
        Assert.Equal(new[] { "a", "b" }, CultureEvaluator.Prepend(new[] { "b" }, "a"));
    }

    [Fact]
    public void Language_looks_up_its_items_then_the_languages_it_formats_from()
    {
        var fallback = new Language(Culture.Get("zh-CN"), new LanguageDictionary { Items = new() { ["Open"] = "打开" } }, null);
        var language = new Language(Culture.Get("en-US"), new LanguageDictionary { Items = new() { ["Save"] = "Save {0}" } }, null)
        {
            Formattable = fallback
        };

        ILocalization texts = language;
        Assert.Equal("Save x", texts.Get("Save", "x"));
        Assert.Equal("打开", texts["Open"]);
        Assert.Equal("Gone", texts.Get("Gone"));

        language.IsDefault = true;
        Assert.Throws<KeyNotFoundException>(() => language.Get("Gone"));
    }
}
