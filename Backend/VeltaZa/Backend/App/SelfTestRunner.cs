/*
 * Runs self-test scenarios against a target host in the background and keeps each run's progress
 * in memory. StartRunAsync resolves the scenarios, stores a pending run and starts ExecuteRunAsync
 * without awaiting it. ExecuteRunAsync creates the target host and runs the scenarios one after
 * another through RunScenarioAsync. Each scenario gets its own DI scope whose remote API proxy
 * context points at the host's base address. Changes to run objects go through UpdateRun under
 * syncRoot, and GetRunAsync and the summary methods return JSON copies. Progress is also pushed
 * out as EvalRunEvent messages through the progress publisher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.App.AppHost.Api.Eval;
using VeltaZa.Backend.App.Modules.SelfTest;
using VeltaZa.Backend.Services;
using Priravio.AspNetCore.Mvc.Conventions.Remote;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZaSelfTest;

namespace VeltaZa.Backend.App;

/// <summary>
/// The primary constructor parameters are copied into the private fields below, which the rest of
/// the class reads.
/// </summary>
internal class SelfTestRunner(
    IServiceScopeFactory scopeFactory,
    SelfTestTargetFactory hostProvider,
    SelfTestProgressPublisher eventPublisher,
    ILogger<SelfTestRunner> logger)
{
    private IServiceScopeFactory scopeFactory = scopeFactory;

    private SelfTestTargetFactory hostProvider = hostProvider;

    private SelfTestProgressPublisher eventPublisher = eventPublisher;

    private ILogger<SelfTestRunner> logger = logger;

    /// <summary>
    /// Web defaults use camelCase names and case-insensitive matching; the options are used only
    /// for the clone round trips at the end of the class.
    /// </summary>
    private readonly static System.Text.Json.JsonSerializerOptions jsonOptions = new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web);

    /// <summary>
    /// Holds every run started by this instance, keyed by run id, with ids matched ignoring case.
    /// </summary>
    private readonly ConcurrentDictionary<string, EvalRunDetail> runs = new ConcurrentDictionary<string, EvalRunDetail>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The dictionary is concurrent, but the run objects inside it are mutated in place, so this
    /// lock keeps writers, and GetRunAsync's copy, from interleaving.
    /// </summary>
    private readonly object syncRoot = new object();

    public IReadOnlyList<SelfTestScenarioInfo> GetAvailableScenarios()
    {
        using (IServiceScope scope = this.scopeFactory.CreateScope())
        {
            // Gathers scenarios from every registered suite and lists non-extended ones first,
            // because false sorts before true, then by Id ignoring case. ToArray runs inside the
            // using, so the suites are enumerated before their scope is disposed.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.ThenBy(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.SelectMany(ServiceProviderServiceExtensions.GetServices<ISelfTestScenarioSuite>(scope.ServiceProvider), suite => suite.GetScenarios()), scenario => scenario.IsExtended), scenario => scenario.Id, StringComparer.OrdinalIgnoreCase));
        }
    }

    public async Task<EvalRunSummary> StartRunAsync(SelfTestRunRequest request)
    {
        // Unknown scenario ids throw here, before any run is stored or announced.
        IReadOnlyList<SelfTestScenarioInfo> scenarios = this.ResolveScenarios(request);
        // The "N" format gives 32 hex digits without hyphens.
        string runId = Guid.NewGuid().ToString("N");
        EvalRunDetail run = new EvalRunDetail
        {
            RunId = runId,
            Mode = request.Mode.GetValueOrDefault(),
            Status = SelfTestRunStatus.Pending,
            StartedAtUtc = DateTime.UtcNow,
            ScenarioIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(scenarios, scenario => scenario.Id)),
            Scenarios = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(scenarios, scenario => new SelfTestScenarioInfoProgressUpdate
            {
                ScenarioId = scenario.Id,
                DisplayName = scenario.DisplayName,
                Status = SelfTestScenarioStatus.Pending,
                StartedAtUtc = DateTime.UtcNow
            }))
        };
        // The run must be stored before the background task starts, because ExecuteRunAsync and
        // UpdateRun look it up with the indexer and would throw if it were absent.
        this.runs[runId] = run;
        await this.PublishRunEventAsync("RunStarted", run, "SelfTest run '" + runId + "' created.");
        // The task is not awaited, so the caller gets the pending summary at once. ExecuteRunAsync
        // catches its own exceptions and records them on the run.
        _ = Task.Run(() => this.ExecuteRunAsync(runId, scenarios));
        // CloneSummary serializes through the declared EvalRunSummary type, so only the properties
        // that type declares end up in the returned copy.
        return CloneSummary(run);
    }

    public Task<EvalRunDetail> GetRunAsync(string runId)
    {
        lock (this.syncRoot)
        {
            // An unknown id yields a null result rather than an exception. The copy is taken under
            // the lock, so it reflects a single consistent state.
            return Task.FromResult<EvalRunDetail>(this.runs.TryGetValue(runId, out EvalRunDetail run) ? CloneRun(run) : null);
        }
    }

    public IReadOnlyList<EvalRunSummary> GetRecentRuns()
    {
        // Returns copies of the 20 runs with the latest start time, newest first.
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(System.Linq.Enumerable.OrderByDescending(this.runs.Values, run => run.StartedAtUtc), 20), run => CloneSummary(run)));
    }

    private IReadOnlyList<SelfTestScenarioInfo> ResolveScenarios(SelfTestRunRequest request)
    {
        IReadOnlyList<SelfTestScenarioInfo> available = this.GetAvailableScenarios();
        // A missing or empty list selects every available scenario.
        if (request.ScenarioIds == null || request.ScenarioIds.Length == 0)
        {
            return available;
        }
        // "all" anywhere in the list, in any case, also selects every scenario and ignores the
        // other ids.
        if (System.MemoryExtensions.Contains<string>((ReadOnlySpan<string>)request.ScenarioIds, "all", StringComparer.OrdinalIgnoreCase))
        {
            return available;
        }
        // Keeps the request's order, so ["b", "A"] yields scenario B and then scenario A. An id
        // with no match becomes null.
        SelfTestScenarioInfo[] selected = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(request.ScenarioIds, id => System.Linq.Enumerable.FirstOrDefault(available, scenario => scenario.Id.Equals(id, StringComparison.OrdinalIgnoreCase))));
        if (!System.Linq.Enumerable.Any(selected, scenario => scenario == null))
        {
            return selected;
        }
        // Reports every unknown id at once. For example, a request of ["smoke", "nope"] where only
        // "smoke" exists throws "Unknown self-test scenario: nope".
        IEnumerable<string> unknownIds = System.Linq.Enumerable.Where(request.ScenarioIds, id => System.Linq.Enumerable.All(available, scenario => !scenario.Id.Equals(id, StringComparison.OrdinalIgnoreCase)));
        throw new InvalidOperationException("Unknown self-test scenario: " + string.Join(", ", unknownIds));
    }

    /// <summary>
    /// Runs on the thread pool. Scenario errors are caught inside RunScenarioAsync, so one failing
    /// scenario does not stop the rest. This catch handles failures such as host creation and marks
    /// the whole run Failed.
    /// </summary>
    private async Task ExecuteRunAsync(string runId, IReadOnlyList<SelfTestScenarioInfo> scenarios)
    {
        EvalRunDetail run = this.runs[runId];
        try
        {
            this.UpdateRun(runId, current => current.Status = SelfTestRunStatus.Running);
            // Publishes the live run object read outside the lock, so its status is whatever
            // UpdateRun last set.
            await this.PublishRunEventAsync("RunStatusChanged", run, "SelfTest run started.");
            // Messages from the host are logged at level "Host". The host is disposed
            // asynchronously after the last scenario, or when an exception leaves the block.
            await using (ISelfTestTarget host = await this.hostProvider.CreateAsync(run.RunId, run.Mode, message => this.AppendLog(runId, "Host", message)))
            {
                this.UpdateRun(runId, current => current.BaseUrl = host.GetBaseAddress().ToString());
                this.AppendLog(runId, "Information", $"Target base URL: {host.GetBaseAddress()}");
                foreach (SelfTestScenarioInfo scenario in scenarios)
                {
                    // Each scenario gets its own artifact directory derived from the run and
                    // scenario ids. CreateDirectory does nothing if it already exists.
                    string artifactDirectory = SelfTestPaths.Resolve(runId, scenario.Id);
                    Directory.CreateDirectory(artifactDirectory);
                    await this.RunScenarioAsync(runId, scenario, artifactDirectory, host.GetBaseAddress());
                }
                this.UpdateRun(runId, current =>
                {
                    // Only Failed scenarios fail the run, so a run whose scenarios ended Succeeded
                    // and Skipped is marked Succeeded.
                    current.Status = System.Linq.Enumerable.Any(current.Scenarios, scenario => scenario.Status == SelfTestScenarioStatus.Failed) ? SelfTestRunStatus.Failed : SelfTestRunStatus.Succeeded;
                    current.CompletedAtUtc = DateTime.UtcNow;
                });
                await this.PublishRunEventAsync("RunCompleted", this.runs[runId], "SelfTest run '" + runId + "' completed.");
            }
        }
        catch (Exception exception)
        {
            this.logger.LogError(exception, "SelfTest run {RunId} failed", runId);
            this.AppendLog(runId, "Error", exception.Message);
            this.UpdateRun(runId, current =>
            {
                current.Status = SelfTestRunStatus.Failed;
                current.CompletedAtUtc = DateTime.UtcNow;
            });
            // The exception message becomes the completion event's message.
            await this.PublishRunEventAsync("RunCompleted", this.runs[runId], exception.Message);
        }
    }

    private async Task RunScenarioAsync(string runId, SelfTestScenarioInfo scenario, string artifactDirectory, Uri baseUrl)
    {
        SelfTestScenarioContext context = null;
        try
        {
            using (IServiceScope scope = this.scopeFactory.CreateScope())
            {
                // The accessor is resolved from this scenario's scope and its current context is
                // set to the host's base address, so the suite resolved from the same scope sees
                // that target.
                RemoteApiProxyContextAccessor target = ServiceProviderServiceExtensions.GetRequiredService<RemoteApiProxyContextAccessor>(scope.ServiceProvider);
                RemoteApiProxyContext targetOptions = new RemoteApiProxyContext();
                targetOptions.SetBaseAddress(baseUrl);
                target.SetCurrent(targetOptions);
                // Picks the suite whose eval_a matches the scenario's category ignoring case.
                // Single throws if zero or several suites match, and the general catch below then
                // marks the scenario Failed.
                ISelfTestScenarioSuite suite = System.Linq.Enumerable.Single(ServiceProviderServiceExtensions.GetServices<ISelfTestScenarioSuite>(scope.ServiceProvider), candidate => candidate.eval_a.Equals(scenario.Category, StringComparison.OrdinalIgnoreCase));
                this.UpdateRun(runId, run =>
                {
                    SelfTestScenarioInfoProgressUpdate state = System.Linq.Enumerable.Single(run.Scenarios, item => item.ScenarioId == scenario.Id);
                    state.Status = SelfTestScenarioStatus.Running;
                    state.StartedAtUtc = DateTime.UtcNow;
                });
                await this.PublishScenarioEventAsync("ScenarioStarted", runId, scenario.Id, SelfTestScenarioStatus.Running, scenario.DisplayName);
                // The context hands the suite the ReportStep, CompleteScenario and AppendLog
                // callbacks, so it can report steps, logs and its own outcome while it runs.
                context = new SelfTestScenarioContext(runId, scenario, artifactDirectory, this.ReportStep, this.CompleteScenario, this.AppendLog);
                await suite.RunScenarioAsync(scenario.Id, context);
                // Reached only when the suite returns normally, and it overwrites any status the
                // suite set through the context.
                this.CompleteScenario(runId, scenario.Id, SelfTestScenarioStatus.Succeeded, null);
            }
        }
        catch (SelfTestFailedException exception)
        {
            // This exception type is recorded as Skipped with its message, not as Failed.
            this.AppendLog(runId, "Information", "[" + scenario.Id + "] skipped: " + exception.Message, scenario.Id);
            this.CompleteScenario(runId, scenario.Id, SelfTestScenarioStatus.Skipped, exception.Message);
        }
        catch (Exception exception)
        {
            this.logger.LogError(exception, "SelfTest scenario {ScenarioId} failed", scenario.Id);
            this.AppendLog(runId, "Error", "[" + scenario.Id + "] " + exception.Message, scenario.Id);
            this.CompleteScenario(runId, scenario.Id, SelfTestScenarioStatus.Failed, exception.Message);
        }
        finally
        {
            // The context is null when the failure happened before it was built.
            context?.Dispose();
        }
    }

    private void ReportStep(string runId, string scenarioId, SelfTestStepInfo step, string eventName, string message)
    {
        // Upserts by StepId. A known step has its fields copied onto the stored object, and a new
        // step object is stored as given.
        this.UpdateRun(runId, run =>
        {
            SelfTestScenarioInfoProgressUpdate scenario = System.Linq.Enumerable.Single(run.Scenarios, item => item.ScenarioId == scenarioId);
            SelfTestStepInfo existing = System.Linq.Enumerable.FirstOrDefault(scenario.Steps, item => item.StepId == step.StepId);
            if (existing != null)
            {
                existing.Status = step.Status;
                existing.Message = step.Message;
                existing.StartedAtUtc = step.StartedAtUtc;
                existing.CompletedAtUtc = step.CompletedAtUtc;
                existing.Title = step.Title;
            }
            else
            {
                scenario.Steps.Add(step);
            }
        });
        // The returned task is not awaited. The event message falls back to the step's own message
        // when none is passed.
        this.eventPublisher.PublishAsync(eventName, new EvalRunEvent
        {
            EventName = eventName,
            RunId = runId,
            ScenarioId = scenarioId,
            StepId = step.StepId,
            StepStatus = step.Status,
            TimestampUtc = DateTime.UtcNow,
            Message = message ?? step.Message
        });
    }

    /// <summary>
    /// Called by RunScenarioAsync and by suites through the context, and each call overwrites the
    /// scenario's status, message and completion time.
    /// </summary>
    private void CompleteScenario(string runId, string scenarioId, SelfTestScenarioStatus status, string message)
    {
        this.UpdateRun(runId, run =>
        {
            SelfTestScenarioInfoProgressUpdate scenario = System.Linq.Enumerable.Single(run.Scenarios, item => item.ScenarioId == scenarioId);
            scenario.Status = status;
            scenario.Message = message;
            scenario.CompletedAtUtc = DateTime.UtcNow;
        });
        // The publish task is discarded, so completion is not held up by event delivery.
        this.PublishScenarioEventAsync("ScenarioCompleted", runId, scenarioId, status, message);
    }

    private Task PublishScenarioEventAsync(string eventName, string runId, string scenarioId, SelfTestScenarioStatus status, string message)
    {
        return this.eventPublisher.PublishAsync(eventName, new EvalRunEvent
        {
            EventName = eventName,
            RunId = runId,
            ScenarioId = scenarioId,
            ScenarioStatus = status,
            TimestampUtc = DateTime.UtcNow,
            Message = message
        });
    }

    private void AppendLog(string runId, string level, string message, string scenarioId = null)
    {
        this.UpdateRun(runId, run =>
        {
            run.Logs.Add(new EvalLogEntry
            {
                TimestampUtc = DateTime.UtcNow,
                Level = level,
                Message = message,
                ScenarioId = scenarioId
            });
            // Keeps at most 400 entries by removing the oldest from the front. At 401 entries, one
            // is removed.
            if (run.Logs.Count > 400)
            {
                run.Logs.RemoveRange(0, run.Logs.Count - 400);
            }
        });
        // Each log line also goes out as a "RunLogAppended" event, which is not awaited.
        this.eventPublisher.PublishAsync("RunLogAppended", new EvalRunEvent
        {
            EventName = "RunLogAppended",
            RunId = runId,
            ScenarioId = scenarioId,
            TimestampUtc = DateTime.UtcNow,
            Message = message
        });
    }

    private async Task PublishRunEventAsync(string eventName, EvalRunDetail run, string message)
    {
        // The run's status is read when this call is made, not when the run was stored.
        await this.eventPublisher.PublishAsync(eventName, new EvalRunEvent
        {
            EventName = eventName,
            RunId = run.RunId,
            RunStatus = run.Status,
            TimestampUtc = DateTime.UtcNow,
            Message = message
        });
    }

    private void UpdateRun(string runId, Action<EvalRunDetail> update)
    {
        object obj = this.syncRoot;
        bool lockTaken = false;

        try
        {
            // Enter with a ref flag matches what a lock statement expands to, so Exit runs only
            // when the lock was actually taken.
            System.Threading.Monitor.Enter(obj, ref lockTaken);
            // The indexer throws KeyNotFoundException for an unknown run id.
            update.Invoke(this.runs[runId]);
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(obj);
            }
        }
    }

    private static EvalRunDetail CloneRun(EvalRunDetail run)
    {
        // Makes a deep copy by a JSON round trip, so only properties the serializer writes and
        // reads survive into the copy.
        return System.Text.Json.JsonSerializer.Deserialize<EvalRunDetail>(System.Text.Json.JsonSerializer.Serialize(run, jsonOptions), jsonOptions);
    }

    private static EvalRunSummary CloneSummary(EvalRunSummary summary)
    {
        // The generic type is EvalRunSummary, so a detail object passed in is copied with only its
        // summary properties.
        return System.Text.Json.JsonSerializer.Deserialize<EvalRunSummary>(System.Text.Json.JsonSerializer.Serialize(summary, jsonOptions), jsonOptions);
    }
}
