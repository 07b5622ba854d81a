using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Internals;
using Priravio.AspNetCore.Mvc.Conventions.Remote;
using VeltaZa.Backend.App.Modules.SelfTest;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZa.Backend.FileSystem;
using VeltaZaSelfTest;

/// <summary>
/// The source and search self-test suite (the part its other partials share): each scenario writes a few source folders
/// under the scenario's directory, adds them as sources of the back end under test, searches their words over
/// api/Search/SearchV2 and removes the sources again; every call goes to the run's back end (the scope's remote proxy
/// context, set by the runner).
/// </summary>
internal partial class SourceSearchSelfTestSuite : ISelfTestScenarioSuite
{
    private readonly ILazyServiceAccessor<IFileSystemSourceAppService> sourceControllerAccessor;

    private readonly RemoteApiProxyContextAccessor remoteApiProxyContextAccessor;

    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

    private static readonly IReadOnlyList<ScenarioDefinition> scenarios =
    [
        new ScenarioDefinition
        {
            Key = "source-search",
            Name = "Source and search",
            Description = "Adds a source folder, finds its words with SearchV2 and removes the source.",
            SourceCount = 1,
            Kind = SourceKind.Plain,
            SourceDelay = TimeSpan.Zero,
            RankingWord = "rankingtoken",
        },
        new ScenarioDefinition
        {
            Key = "source-search-multi",
            Name = "Several sources and search",
            Description = "Adds three source folders (with files of an excluded kind), finds each one's words with SearchV2 and removes them.",
            SourceCount = 3,
            Kind = SourceKind.WithExcludedFile,
            SourceDelay = TimeSpan.FromSeconds(1),
            RankingWord = "rankingtoken",
            IsExtended = true,
        },
    ];

    public SourceSearchSelfTestSuite(ILazyServiceAccessor<IFileSystemSourceAppService> sourceController, RemoteApiProxyContextAccessor proxyContextAccessor)
    {
        sourceControllerAccessor = sourceController;
        remoteApiProxyContextAccessor = proxyContextAccessor;
    }

    string ISelfTestScenarioSuite.eval_a => "source-search";

    public IEnumerable<SelfTestScenarioInfo> GetScenarios()
    {
        return scenarios.Select(scenario => new SelfTestScenarioInfo
        {
            Id = scenario.Key,
            Category = "source-search",
            DisplayName = scenario.Name,
            Description = scenario.Description,
            IsRecommended = !scenario.IsExtended,
            IsExtended = scenario.IsExtended
        });
    }

    public Task RunScenarioAsync(string scenarioId, SelfTestScenarioContext context)
    {
        return RunSourceScenarioAsync(scenarioId, context);
    }

    /// <summary>A word of a scenario's source: unique to the scenario, the source and what it marks.</summary>
    private static string CreateSourceWord(string sourceKey, string kind, string scenarioKey)
    {
        return (kind + sourceKey + scenarioKey).Replace("-", string.Empty).ToLowerInvariant();
    }

    private Task WaitForAsync(Func<Task<bool>> condition, string timeoutMessage)
    {
        return WaitUntilAsync(condition, timeoutMessage);
    }

    private async Task<JsonElement> PostAsync(string route, object body)
    {
        var baseAddress = remoteApiProxyContextAccessor.GetCurrent()?.GetBaseAddress() ?? throw new InvalidOperationException("Remote API proxy context is missing.");
        using var client = new HttpClient();
        using var response = await client.PostAsJsonAsync(new Uri(baseAddress, route), body, jsonOptions);
        var content = await response.Content.ReadAsStringAsync();
        SelfTestScenarioContext.eval_a(response.IsSuccessStatusCode, route + " answered " + (int)response.StatusCode + ": " + content);
        return string.IsNullOrWhiteSpace(content) ? default : JsonDocument.Parse(content).RootElement;
    }

    private async Task<FileSystemSource> FindSourceAsync(string directory)
    {
        var sources = await PostAsync("api/search-sources/get", new { });
        return sources.EnumerateArray()
            .Where(source => string.Equals(source.GetProperty("path").GetString(), directory, StringComparison.Ordinal))
            .Select(source => new FileSystemSource { Id = source.GetProperty("id").GetString(), Directory = directory })
            .FirstOrDefault();
    }

    /// <summary>How a scenario's sources are written.</summary>
    private enum SourceKind
    {
        Plain = 0,
        /// <summary>Each source also holds a file of a kind the index leaves out.</summary>
        WithExcludedFile = 1,
    }

    /// <summary>A scenario: its key, name, description, number of sources, kind, pause between sources, ranking word.</summary>
    private sealed class ScenarioDefinition
    {
        public required string Key { get; init; }

        public required string Name { get; init; }

        public required string Description { get; init; }

        public required int SourceCount { get; init; }

        public SourceKind Kind { get; init; }

        public TimeSpan SourceDelay { get; init; }

        public required string RankingWord { get; init; }

        public bool IsExtended { get; init; }
    }

    /// <summary>A source folder written for a scenario and the words of its files.</summary>
    private sealed partial class SourceFolder
    {
        private string rankingFile;

        private int rankingCount;

        private string excludedFile;

        private string excludedWord;

        public required string Key { get; init; }

        public required string RootDirectory { get; init; }

        public required string PathSegment { get; init; }

        public required string FileName { get; init; }

        public required string ContentWord { get; init; }

        public required string NameContentWord { get; init; }

        public required string PathContentWord { get; init; }

        public required string PrimaryFile { get; init; }

        public required string NestedFile { get; init; }
    }

    /// <summary>A scenario's run: its key, the suite and the reporter.</summary>
    private sealed class ScenarioRun
    {
        public string ScenarioKey;

        public SourceSearchSelfTestSuite Suite;

        public SelfTestScenarioContext Reporter;

        public bool IsScenario(ScenarioDefinition scenario)
        {
            return scenario.Key == ScenarioKey;
        }

        /// <summary>The back end's start is complete (its startup status).</summary>
        public async Task VerifyStartupAsync()
        {
            JsonElement state = default;
            await Suite.WaitForAsync(async () =>
            {
                state = (await Suite.PostAsync("api/Startup/GetStartupStatusDetail", new { })).GetProperty("startupState");
                return state.GetProperty("status").GetString() != "Starting";
            }, "The back end is still starting.");
            SelfTestScenarioContext.eval_a(state.GetProperty("status").GetString() == "Completed", "The back end's start did not complete: " + state.GetRawText());
        }
    }

    /// <summary>A scenario's sources and what their searches find.</summary>
    private sealed class ScenarioSources
    {
        public ScenarioRun Run;

        public ScenarioDefinition Scenario;

        public ScenarioWorkspace Workspace;

        public async Task VerifySearchesAsync()
        {
            foreach (var source in Workspace.GetSources())
            {
                foreach (var word in new[] { source.ContentWord, source.PathContentWord })
                {
                    var result = await Run.Suite.PollRemoteAsync(default, word, null, null, found => found != null);
                    SelfTestScenarioContext.eval_a(result != null, "SearchV2 found nothing for '" + word + "' (source " + source.Key + ").");
                }
            }
        }
    }

    private sealed class eval_j
    {
        public ScenarioSources Sources;

        public int AddedCount;
    }

    /// <summary>Adds one source folder to the back end.</summary>
    private sealed class eval_k
    {
        public eval_j Step;

        public SourceFolder Source;

        public async Task AddSourceAsync()
        {
            var suite = Step.Sources.Run.Suite;
            await suite.PostAsync("api/search-sources/add", new { path = Source.RootDirectory });
            var source = await suite.FindSourceAsync(Source.RootDirectory);
            SelfTestScenarioContext.eval_a(source != null, "Source '" + Source.RootDirectory + "' is not listed after it was added.");
            Step.Sources.Workspace.GetAddedSources().Add(source);
            Step.AddedCount++;
        }
    }

    /// <summary>Whether a removed source is gone from the back end's list.</summary>
    private sealed class eval_n
    {
        public SourceSearchSelfTestSuite Suite;

        public FileSystemSource Source;

        public async Task<bool> IsRemovedAsync()
        {
            return await Suite.FindSourceAsync(Source.Directory) == null;
        }
    }
}
