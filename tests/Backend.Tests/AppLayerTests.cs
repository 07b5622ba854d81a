using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Priravio.AspNetCore.Mvc.Conventions.Remote;
using Priravio.Globalization;
using Priravio.Utilities;
using VeltaZa.Backend.App;
using VeltaZa.Backend.App.AppHost.Api.Eval;
using VeltaZa.Backend.App.Modules.SelfTest;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Services;
using VeltaZa.Backend.Startup;
using VeltaZaSelfTest;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The app layer: /healthz and the self-test (runner, app service, hub) of the running program, the runner's rules
/// (scenario selection, step and scenario outcomes, the target's base URL), and the request-language resolution.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class AppLayerTests
{
    [Fact]
    public async Task Running_program_answers_healthz_and_runs_a_self_test()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            using (var health = await client.GetAsync("healthz"))
            {
                Assert.Equal(HttpStatusCode.OK, health.StatusCode);
                Assert.Equal("Healthy", await health.Content.ReadAsStringAsync());
            }

            using (var version = JsonDocument.Parse(await client.GetStringAsync("api/app/version-info-provider/file-version-info")))
            {
                Assert.EndsWith("Backend.dll", version.RootElement.GetProperty("fileName").GetString());
            }

            using (var scenarios = JsonDocument.Parse(await client.GetStringAsync("api/app/self-test/scenarios")))
            {
                var ids = scenarios.RootElement.EnumerateArray().Select(s => s.GetProperty("id").GetString()).ToArray();
                Assert.Contains("source-search", ids);
                Assert.Contains("face-recognition-pipeline", ids);
                Assert.Contains("ai-device-workflow", ids);
            }

            // the source/search scenario against this program: each step passes or fails with its own message
            using var started = await client.PostAsync("api/app/self-test/run",
                new StringContent("""{"mode":0,"scenarioIds":["source-search"]}""", System.Text.Encoding.UTF8, "application/json"));
            var startedBody = await started.Content.ReadAsStringAsync();
            Assert.True(started.IsSuccessStatusCode, startedBody);
            var runId = JsonDocument.Parse(startedBody).RootElement.GetProperty("runId").GetString();

            JsonElement run = default;
            for (var i = 0; i < 240; i++)
            {
                using var detail = await client.PostAsync($"api/app/self-test/run-scenario?scenarioName={runId}", null);
                run = JsonDocument.Parse(await detail.Content.ReadAsStringAsync()).RootElement;
                if (run.GetProperty("completedAtUtc").ValueKind != JsonValueKind.Null)
                {
                    break;
                }

                await Task.Delay(250);
            }

            var scenario = Assert.Single(run.GetProperty("scenarios").EnumerateArray());
            var steps = scenario.GetProperty("steps").EnumerateArray().ToDictionary(step => step.GetProperty("stepId").GetString());
            Assert.Equal((int)SelfTestStepStatus.Succeeded, steps["startup"].GetProperty("status").GetInt32());
            Assert.Equal((int)SelfTestStepStatus.Succeeded, steps["add-source1"].GetProperty("status").GetInt32());
            var failed = steps.Values.Where(step => step.GetProperty("status").GetInt32() == (int)SelfTestStepStatus.Failed).ToArray();
            Assert.All(failed, step => Assert.False(string.IsNullOrEmpty(step.GetProperty("message").GetString())));
            Assert.Equal(failed.Length == 0 ? (int)SelfTestRunStatus.Succeeded : (int)SelfTestRunStatus.Failed, run.GetProperty("status").GetInt32());
            Assert.Equal(failed.Length == 0 ? (int)SelfTestScenarioStatus.Succeeded : (int)SelfTestScenarioStatus.Failed, scenario.GetProperty("status").GetInt32());
            // the scenario removed the source it added (through the FileSystemSource controller's remote proxy)
            using (var sources = await client.PostAsync("api/search-sources/get", new StringContent("{}", System.Text.Encoding.UTF8, "application/json")))
            {
                Assert.Equal("[]", await sources.Content.ReadAsStringAsync());
            }
            Assert.Equal($"http://127.0.0.1:{port}/", run.GetProperty("baseUrl").GetString());
            Assert.Contains(runId, await client.GetStringAsync("api/app/self-test/recent-runs"));

            using var negotiate = await client.PostAsync("signalr/self-test/negotiate?negotiateVersion=1", null);
            Assert.Equal(HttpStatusCode.OK, negotiate.StatusCode);

            // Crash reports and application entries go into the profile's log as they were sent.
            using (var crash = await client.PostAsync("api/crash/store",
                       new StringContent("""{"message":"boom-7","stack":"at x"}""", System.Text.Encoding.UTF8, "application/json")))
            {
                Assert.True(crash.IsSuccessStatusCode);
            }
            using (var report = await client.PostAsync("api/report/send",
                       new StringContent("""{"event":"opened-7"}""", System.Text.Encoding.UTF8, "application/json")))
            {
                Assert.True(report.IsSuccessStatusCode);
            }
            NLog.LogManager.Flush();
            var log = string.Join("\n", Directory.GetFiles(Path.Combine(args[0].Split('=')[1], "logs"), "*.log")
                .Select(f => { using var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)); return r.ReadToEnd(); }));
            Assert.Contains("""Crash report: {"message":"boom-7","stack":"at x"}""", log);
            Assert.Contains("""Application report: {"event":"opened-7"}""", log);
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task Runner_runs_the_selected_scenarios_and_reports_each_outcome()
    {
        using var services = Services();
        var runner = services.GetRequiredService<SelfTestRunner>();

        var scenarios = runner.GetAvailableScenarios();
        Assert.Equal(new[] { "bad", "ok", "skip" }, scenarios.Select(s => s.Id).ToArray());

        var summary = await runner.StartRunAsync(new SelfTestRunRequest { ScenarioIds = new[] { "ok", "bad", "skip" } });
        var run = await WaitForEnd(runner, summary.RunId);

        Assert.Equal(SelfTestRunStatus.Failed, run.Status);
        Assert.Equal("http://127.0.0.1:5000/", run.BaseUrl);
        var ok = run.Scenarios.Single(s => s.ScenarioId == "ok");
        Assert.Equal(SelfTestScenarioStatus.Succeeded, ok.Status);
        Assert.Equal(SelfTestStepStatus.Succeeded, Assert.Single(ok.Steps).Status);
        var bad = run.Scenarios.Single(s => s.ScenarioId == "bad");
        Assert.Equal(SelfTestScenarioStatus.Failed, bad.Status);
        Assert.Equal("broken", bad.Message);
        Assert.Equal(SelfTestStepStatus.Failed, Assert.Single(bad.Steps).Status);
        Assert.Equal(SelfTestScenarioStatus.Skipped, run.Scenarios.Single(s => s.ScenarioId == "skip").Status);
        Assert.Contains(run.Logs, l => l.Message.Contains("[skip] skipped: not here"));

        // Only the good scenario: the run succeeds; "all" selects every scenario.
        var good = await WaitForEnd(runner, (await runner.StartRunAsync(new SelfTestRunRequest { ScenarioIds = new[] { "OK" } })).RunId);
        Assert.Equal(SelfTestRunStatus.Succeeded, good.Status);
        Assert.Equal(new[] { "ok" }, good.ScenarioIds);
        var all = await runner.StartRunAsync(new SelfTestRunRequest { ScenarioIds = new[] { "all" } });
        Assert.Equal(3, all.ScenarioIds.Length);
        await WaitForEnd(runner, all.RunId);

        Assert.Equal(3, runner.GetRecentRuns().Count);
        Assert.Null(await runner.GetRunAsync("no-such-run"));
    }

    [Fact]
    public async Task Runner_refuses_unknown_scenarios()
    {
        using var services = Services();
        var runner = services.GetRequiredService<SelfTestRunner>();
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            runner.StartRunAsync(new SelfTestRunRequest { ScenarioIds = new[] { "ok", "missing" } }));
        Assert.Equal("Unknown self-test scenario: missing", error.Message);
        Assert.Empty(runner.GetRecentRuns());
    }

    [Fact]
    public void Request_language_comes_from_the_lang_query_or_cookie_before_accept_language()
    {
        var plain = new DefaultHttpContext().Request;
        plain.Headers["Accept-Language"] = "en-US";
        Assert.Equal(new[] { "en-US" }, RequestLanguageResolver.GetRequestedLanguages(plain));

        var query = new DefaultHttpContext().Request;
        query.QueryString = new QueryString("?!lang=zh-CN");
        Assert.Equal(new[] { "zh-CN" }, RequestLanguageResolver.GetRequestedLanguages(query));

        Assert.Null(Culture.GetOrNull("%%"));
        Assert.Equal("en-US", CultureLookup.GetFirstAvailable("%%", "en-US").Name);
    }

    [Fact]
    public void Modules_register_a_dispatcher_per_scope_and_the_settings_services()
    {
        var services = new ServiceCollection();
        Priravio.Startup.AppModuleSystemStartup.Setup<Priravio.Redux.ReduxModule>(services, new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build(),
            new Microsoft.Extensions.Hosting.Internal.HostingEnvironment(), null);
        Priravio.Startup.AppModuleSystemStartup.Setup<Priravio.Module.Settings.NHibernate.SettingsNHibernateModule>(services,
            new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build(), new Microsoft.Extensions.Hosting.Internal.HostingEnvironment(), null);
        using var provider = services.BuildServiceProvider();

        using var first = provider.CreateScope();
        using var second = provider.CreateScope();
        var dispatcher = first.ServiceProvider.GetRequiredService<Priravio.Redux.IDispatcher>();
        Assert.Same(dispatcher, first.ServiceProvider.GetRequiredService<Priravio.Redux.IDispatcher>());
        Assert.NotSame(dispatcher, second.ServiceProvider.GetRequiredService<Priravio.Redux.IDispatcher>());

        Assert.Contains(services, d => d.ServiceType == typeof(Priravio.Module.Settings.ISettingsRepository)
                                       && d.ImplementationType == typeof(Priravio.Module.Settings.NHibernate.SettingsRepository));
        Assert.IsType<Priravio.Module.Settings.NHibernate.SettingsDataAccessContributor>(
            Assert.Single(provider.GetServices<Priravio.Modular.Base.IDataAccessConfigurationContributor>()));
    }

    [Fact]
    public void Service_definitions_need_an_implementation_of_their_service()
    {
        Assert.Throws<ArgumentException>(() => Priravio.Modular.Base.ServiceRegistration.For<Priravio.Redux.IDispatcher>().ImplementedBy<string>());
        Assert.Throws<InvalidOperationException>(() => Priravio.Modular.Base.ServiceRegistration.For<Priravio.Redux.IDispatcher>().Build());
    }

    private static async Task<EvalRunDetail> WaitForEnd(SelfTestRunner runner, string runId)
    {
        for (var i = 0; i < 100; i++)
        {
            var run = await runner.GetRunAsync(runId);
            if (run.CompletedAtUtc != null && run.Status is SelfTestRunStatus.Succeeded or SelfTestRunStatus.Failed)
            {
                return run;
            }

            await Task.Delay(50);
        }

        throw new TimeoutException(runId);
    }

    private static ServiceProvider Services()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSignalR();
        services.AddHttpContextAccessor();
        services.AddScoped<RemoteApiProxyContextAccessor>();
        services.AddSingleton<IOptions<StartupOption>>(Options.Create(new StartupOption
        {
            Backend = new BackendStartupOption { Urls = new[] { "http://0.0.0.0:5000" } },
        }));
        services.AddSingleton<SelfTestTargetFactory>();
        services.AddSingleton<SelfTestProgressPublisher>();
        services.AddSingleton<SelfTestRunner>();
        services.AddSingleton<ISelfTestScenarioSuite, TestSuite>();
        return services.BuildServiceProvider();
    }

    private sealed class TestSuite : ISelfTestScenarioSuite
    {
        public string eval_a => "test";

        public IEnumerable<SelfTestScenarioInfo> GetScenarios() => new[] { "ok", "bad", "skip" }.Select(id => new SelfTestScenarioInfo
        {
            Id = id, Category = "test", DisplayName = id, Description = id,
        });

        public Task RunScenarioAsync(string scenarioId, SelfTestScenarioContext context) => scenarioId switch
        {
            "ok" => context.RunStepAsync("s1", "step one", () => Task.CompletedTask),
            "bad" => context.RunStepAsync("s1", "step one", () => throw new InvalidOperationException("broken")),
            _ => Task.Run(() => context.Fail("not here")),
        };
    }
}
