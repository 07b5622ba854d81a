using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.App;

internal class gh_eval_ao2(
    IServiceScopeFactory scopeFactory,
    gh_eval_aoh hostProvider,
    gh_eval_aop eventPublisher,
    ILogger<gh_eval_ao2> logger)
{
    private IServiceScopeFactory scopeFactory = scopeFactory;

    private gh_eval_aoh hostProvider = hostProvider;

    private gh_eval_aop eventPublisher = eventPublisher;

    private ILogger<gh_eval_ao2> logger = logger;

    private readonly static System.Text.Json.JsonSerializerOptions jsonOptions = new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web);

    private readonly ConcurrentDictionary<string, gh_eval_ao0> runs = new ConcurrentDictionary<string, gh_eval_ao0>(StringComparer.OrdinalIgnoreCase);

    private readonly object syncRoot = new object();

    public IReadOnlyList<gh_eval_aov> eval_b()
    {
        using (IServiceScope scope = this.scopeFactory.CreateScope())
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.ThenBy(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.SelectMany(ServiceProviderServiceExtensions.GetServices<gh_eval_aod>(scope.ServiceProvider), suite => suite.eval_ln()), scenario => scenario.IsExtended), scenario => scenario.Id, StringComparer.OrdinalIgnoreCase));
        }
    }

    public async Task<gh_eval_aoz> eval_b(gh_eval_aou request)
    {
        IReadOnlyList<gh_eval_aov> scenarios = this.ResolveScenarios(request);
        string runId = Guid.NewGuid().ToString("N");
        gh_eval_ao0 run = new gh_eval_ao0
        {
            RunId = runId,
            Mode = request.Mode.GetValueOrDefault(),
            Status = gh_eval_aor.Pending,
            StartedAtUtc = DateTime.UtcNow,
            ScenarioIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(scenarios, scenario => scenario.Id)),
            Scenarios = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(scenarios, scenario => new gh_eval_aox
            {
                ScenarioId = scenario.Id,
                DisplayName = scenario.DisplayName,
                Status = gh_eval_aos.Pending,
                StartedAtUtc = DateTime.UtcNow
            }))
        };
        this.runs[runId] = run;
        await this.PublishRunEventAsync("RunStarted", run, "SelfTest run '" + runId + "' created.");
        _ = Task.Run(() => this.ExecuteRunAsync(runId, scenarios));
        return CloneSummary(run);
    }

    public Task<gh_eval_ao0> eval_a(string runId)
    {
        lock (this.syncRoot)
        {
            return Task.FromResult<gh_eval_ao0>(this.runs.TryGetValue(runId, out gh_eval_ao0 run) ? CloneRun(run) : null);
        }
    }

    public IReadOnlyList<gh_eval_aoz> eval_a()
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(System.Linq.Enumerable.OrderByDescending(this.runs.Values, run => run.StartedAtUtc), 20), run => CloneSummary(run)));
    }

    private IReadOnlyList<gh_eval_aov> ResolveScenarios(gh_eval_aou request)
    {
        IReadOnlyList<gh_eval_aov> available = this.eval_b();
        if (request.ScenarioIds == null || request.ScenarioIds.Length == 0)
        {
            return available;
        }
        if (System.MemoryExtensions.Contains<string>((ReadOnlySpan<string>)request.ScenarioIds, "all", StringComparer.OrdinalIgnoreCase))
        {
            return available;
        }
        gh_eval_aov[] selected = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(request.ScenarioIds, id => System.Linq.Enumerable.FirstOrDefault(available, scenario => scenario.Id.Equals(id, StringComparison.OrdinalIgnoreCase))));
        if (!System.Linq.Enumerable.Any(selected, scenario => scenario == null))
        {
            return selected;
        }
        IEnumerable<string> unknownIds = System.Linq.Enumerable.Where(request.ScenarioIds, id => System.Linq.Enumerable.All(available, scenario => !scenario.Id.Equals(id, StringComparison.OrdinalIgnoreCase)));
        throw new InvalidOperationException("Unknown self-test scenario: " + string.Join(", ", unknownIds));
    }

    private async Task ExecuteRunAsync(string runId, IReadOnlyList<gh_eval_aov> scenarios)
    {
        gh_eval_ao0 run = this.runs[runId];
        try
        {
            this.UpdateRun(runId, current => current.Status = gh_eval_aor.Running);
            await this.PublishRunEventAsync("RunStatusChanged", run, "SelfTest run started.");
            await using (gh_eval_aog host = await this.hostProvider.CreateAsync(run.RunId, run.Mode, message => this.AppendLog(runId, "Host", message)))
            {
                this.UpdateRun(runId, current => current.BaseUrl = host.eval_lk().ToString());
                this.AppendLog(runId, "Information", $"Target base URL: {host.eval_lk()}");
                foreach (gh_eval_aov scenario in scenarios)
                {
                    string artifactDirectory = gh_eval_ao3.Resolve(runId, scenario.Id);
                    Directory.CreateDirectory(artifactDirectory);
                    await this.RunScenarioAsync(runId, scenario, artifactDirectory, host.eval_lk());
                }
                this.UpdateRun(runId, current =>
                {
                    current.Status = System.Linq.Enumerable.Any(current.Scenarios, scenario => scenario.Status == gh_eval_aos.Failed) ? gh_eval_aor.Failed : gh_eval_aor.Succeeded;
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
                current.Status = gh_eval_aor.Failed;
                current.CompletedAtUtc = DateTime.UtcNow;
            });
            await this.PublishRunEventAsync("RunCompleted", this.runs[runId], exception.Message);
        }
    }

    private async Task RunScenarioAsync(string runId, gh_eval_aov scenario, string artifactDirectory, Uri baseUrl)
    {
        gh_eval_ao4 context = null;
        try
        {
            using (IServiceScope scope = this.scopeFactory.CreateScope())
            {
                gh_eval_ahw target = ServiceProviderServiceExtensions.GetRequiredService<gh_eval_ahw>(scope.ServiceProvider);
                gh_eval_ahv targetOptions = new gh_eval_ahv();
                targetOptions.eval_b(baseUrl);
                target.eval_jw(targetOptions);
                gh_eval_aod suite = System.Linq.Enumerable.Single(ServiceProviderServiceExtensions.GetServices<gh_eval_aod>(scope.ServiceProvider), candidate => candidate.eval_a.Equals(scenario.Category, StringComparison.OrdinalIgnoreCase));
                this.UpdateRun(runId, run =>
                {
                    gh_eval_aox state = System.Linq.Enumerable.Single(run.Scenarios, item => item.ScenarioId == scenario.Id);
                    state.Status = gh_eval_aos.Running;
                    state.StartedAtUtc = DateTime.UtcNow;
                });
                await this.PublishScenarioEventAsync("ScenarioStarted", runId, scenario.Id, gh_eval_aos.Running, scenario.DisplayName);
                context = new gh_eval_ao4(runId, scenario, artifactDirectory, this.ReportStep, this.CompleteScenario, this.AppendLog);
                await suite.eval_lo(scenario.Id, context);
                this.CompleteScenario(runId, scenario.Id, gh_eval_aos.Succeeded, null);
            }
        }
        catch (gh_eval_ao5 exception)
        {
            this.AppendLog(runId, "Information", "[" + scenario.Id + "] skipped: " + exception.Message, scenario.Id);
            this.CompleteScenario(runId, scenario.Id, gh_eval_aos.Skipped, exception.Message);
        }
        catch (Exception exception)
        {
            this.logger.LogError(exception, "SelfTest scenario {ScenarioId} failed", scenario.Id);
            this.AppendLog(runId, "Error", "[" + scenario.Id + "] " + exception.Message, scenario.Id);
            this.CompleteScenario(runId, scenario.Id, gh_eval_aos.Failed, exception.Message);
        }
        finally
        {
            context?.Dispose();
        }
    }

    private void ReportStep(string runId, string scenarioId, gh_eval_aow step, string eventName, string message)
    {
        this.UpdateRun(runId, run =>
        {
            gh_eval_aox scenario = System.Linq.Enumerable.Single(run.Scenarios, item => item.ScenarioId == scenarioId);
            gh_eval_aow existing = System.Linq.Enumerable.FirstOrDefault(scenario.Steps, item => item.StepId == step.StepId);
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
        this.eventPublisher.eval_a(eventName, new gh_eval_ao1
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

    private void CompleteScenario(string runId, string scenarioId, gh_eval_aos status, string message)
    {
        this.UpdateRun(runId, run =>
        {
            gh_eval_aox scenario = System.Linq.Enumerable.Single(run.Scenarios, item => item.ScenarioId == scenarioId);
            scenario.Status = status;
            scenario.Message = message;
            scenario.CompletedAtUtc = DateTime.UtcNow;
        });
        this.PublishScenarioEventAsync("ScenarioCompleted", runId, scenarioId, status, message);
    }

    private Task PublishScenarioEventAsync(string eventName, string runId, string scenarioId, gh_eval_aos status, string message)
    {
        return this.eventPublisher.eval_a(eventName, new gh_eval_ao1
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
            run.Logs.Add(new gh_eval_aoy
            {
                TimestampUtc = DateTime.UtcNow,
                Level = level,
                Message = message,
                ScenarioId = scenarioId
            });
            if (run.Logs.Count > 400)
            {
                run.Logs.RemoveRange(0, run.Logs.Count - 400);
            }
        });
        this.eventPublisher.eval_a("RunLogAppended", new gh_eval_ao1
        {
            EventName = "RunLogAppended",
            RunId = runId,
            ScenarioId = scenarioId,
            TimestampUtc = DateTime.UtcNow,
            Message = message
        });
    }

    private async Task PublishRunEventAsync(string eventName, gh_eval_ao0 run, string message)
    {
        await this.eventPublisher.eval_a(eventName, new gh_eval_ao1
        {
            EventName = eventName,
            RunId = run.RunId,
            RunStatus = run.Status,
            TimestampUtc = DateTime.UtcNow,
            Message = message
        });
    }

    private void UpdateRun(string runId, Action<gh_eval_ao0> update)
    {
        object obj = this.syncRoot;
        bool lockTaken = false;

        try
        {
            System.Threading.Monitor.Enter(obj, ref lockTaken);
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

    private static gh_eval_ao0 CloneRun(gh_eval_ao0 run)
    {
        return System.Text.Json.JsonSerializer.Deserialize<gh_eval_ao0>(System.Text.Json.JsonSerializer.Serialize(run, jsonOptions), jsonOptions);
    }

    private static gh_eval_aoz CloneSummary(gh_eval_aoz summary)
    {
        return System.Text.Json.JsonSerializer.Deserialize<gh_eval_aoz>(System.Text.Json.JsonSerializer.Serialize(summary, jsonOptions), jsonOptions);
    }
}
