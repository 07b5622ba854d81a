using System.Net;
using System.Text.Json;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Diagnostics.Trace;
using VeltaZa.Backend;
using VeltaZa.Backend.App.Controllers;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Startup.Abstractions;
using VeltaZa.Backend.Startup.Runtime;
using Xunit;
using PerformanceMode = VeltaZa.FileSystem.PerformanceMode;

namespace Backend.Tests;

/// <summary>
/// The startup status (from the boot beside the host, then the start initialization), the performance mode (CPU limit), the
/// thread pressure, and the startup routes of the running program (api/startup, api/Startup, api/runtime).
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class StartupStatusTests
{
    private static Task<BootStartupResult> Pending() => new TaskCompletionSource<BootStartupResult>().Task;

    [Fact]
    public void Status_is_starting_while_the_boot_runs_and_failed_when_it_throws_or_fails()
    {
        var starting = StartupService.GetStartupState(Pending(), null, null);
        Assert.Equal(EngineStartupStatus.Starting, starting.Status);
        Assert.Null(starting.Code);

        var thrown = StartupService.GetStartupState(Task.FromException<BootStartupResult>(new IOException("disk")), null, null);
        Assert.Equal(EngineStartupStatus.Failed, thrown.Status);
        Assert.IsType<IOException>(thrown.Exception);
        Assert.Equal("disk", thrown.Error);

        var failed = StartupService.GetStartupState(Task.FromResult(BootStartupResult.Failure(50002, "数据存储未启动")), null, null);
        Assert.Equal(EngineStartupStatus.Failed, failed.Status);
        Assert.Equal(50002, failed.Code);
        Assert.Equal("数据存储未启动", failed.Message);

        var done = StartupService.GetStartupState(Task.FromResult(BootStartupResult.Success()), null, null);
        Assert.Equal(EngineStartupStatus.Completed, done.Status);
        Assert.Equal(0, done.Code);
    }

    [Fact]
    public void After_the_boot_the_status_follows_the_start_initialization()
    {
        var boot = Task.FromResult(BootStartupResult.Success());

        var running = new TaskCompletionSource<TaskErrorAuditLog>();
        Assert.Equal(EngineStartupStatus.Starting, StartupService.GetStartupState(boot, null, running.Task).Status);

        var thrown = StartupService.GetStartupState(boot, null, Task.FromException<TaskErrorAuditLog>(new InvalidOperationException("init")));
        Assert.Equal(EngineStartupStatus.Failed, thrown.Status);
        Assert.Equal("init", thrown.Error);

        var withException = StartupService.GetStartupState(boot, null,
            Task.FromResult(new TaskErrorAuditLog { Exception = new InvalidOperationException("engine") }));
        Assert.Equal(EngineStartupStatus.Failed, withException.Status);
        Assert.Equal("engine", withException.Error);

        var trace = new TraceObject("t", "startup", 0, null);
        trace.Errors.Add(new TraceItem("index missing"));
        var withErrors = StartupService.GetStartupState(boot, null, Task.FromResult(new TaskErrorAuditLog { TraceObject = trace }));
        Assert.Equal(EngineStartupStatus.Failed, withErrors.Status);
        Assert.Equal("index missing", withErrors.Message);

        var clean = StartupService.GetStartupState(boot, null,
            Task.FromResult(new TaskErrorAuditLog { TraceObject = new TraceObject("t", "startup", 0, null) }));
        Assert.Equal(EngineStartupStatus.Completed, clean.Status);
    }

    [Fact]
    public void Boot_result_kept_by_the_start_chain_is_the_one_reported()
    {
        // The accessor holds the result the boot ended with (set just before the boot task ends).
        var kept = BootStartupResult.Failure(50001, "启动配置不完整");
        var state = StartupService.GetStartupState(Task.FromResult(BootStartupResult.Failure(50001, "x")), kept, null);
        Assert.Equal("启动配置不完整", state.Message);
    }

    [Fact]
    public async Task Performance_mode_set_is_kept_in_the_database_and_read_back_after_a_restart()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
        try
        {
            for (var start = 0; start < 2; start++)
            {
                // a new process starts with no CPU limit unless one is given on the command line
                typeof(CpuLimitHelper).GetProperty(nameof(CpuLimitHelper.CurrentPercentage)).SetValue(null, null);
                using var host = ProgramRunner.CreateHostBuilder(args).Build();
                await host.StartAsync();
                try
                {
                    await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));
                    await WaitForStartupAsync(client);
                    if (start == 0)
                    {
                        Assert.Equal("null", await Post(client, "api/startup/change-performance-mode?input=Low"));
                    }

                    Assert.Equal(((int)PerformanceMode.Low).ToString(), await Post(client, "api/startup/get-performance-mode"));
                    using var scope = host.Services.CreateScope();
                    var row = scope.ServiceProvider.GetRequiredService<NHibernate.IStatelessSession>()
                        .CreateSQLQuery("SELECT \"OnBattery\", \"OnPower\" FROM \"tz_PerformanceSetting\"").List<object[]>();
                    Assert.Equal("Low", Assert.Single(row)[0]);
                    Assert.Equal(CpuLimitHelper.ToPercentage(PerformanceMode.Low), CpuLimitHelper.CurrentPercentage);
                    // a limit given on the command line (--cpu-limit) is read back as its mode
                    Assert.Equal(PerformanceMode.AboveNormal, CpuLimitHelper.ToPerformanceMode(55));
                }
                finally
                {
                    await host.StopAsync();
                }
            }
        }
        finally
        {
            typeof(CpuLimitHelper).GetProperty(nameof(CpuLimitHelper.CurrentPercentage)).SetValue(null, null);
        }
    }

    private static async Task WaitForStartupAsync(HttpClient client)
    {
        for (var i = 0; i < 120; i++)
        {
            using var detail = JsonDocument.Parse(await Post(client, "api/Startup/GetStartupStatusDetail"));
            var state = detail.RootElement.GetProperty("startupState");
            if (state.GetProperty("status").GetString() != "Starting")
            {
                Assert.True(state.GetProperty("status").GetString() == "Completed", state.GetRawText());
                return;
            }
            await Task.Delay(500);
        }
    }

    [Fact]
    public void Thread_pool_is_starving_when_work_waits_and_the_threads_started_without_delay_are_busy()
    {
        var idle = RuntimeStatisticsProvider.Create(4, 0, 100, 4, 100, 99, 1, 10, 10, 20, 0);
        Assert.Equal(1, idle.BusyWorkerThreads);
        Assert.False(idle.IsStarving);

        var busyNoQueue = RuntimeStatisticsProvider.Create(4, 0, 100, 4, 100, 96, 1, 10, 10, 20, 0);
        Assert.False(busyNoQueue.IsStarving);

        var starving = RuntimeStatisticsProvider.Create(4, 12, 100, 4, 100, 96, 1, 10, 10, 20, 0);
        Assert.Equal(4, starving.BusyWorkerThreads);
        Assert.True(starving.IsStarving);

        var live = new RuntimeStatisticsProvider().GetThreadPressureStatistic();
        Assert.True(live.ThreadPoolThreadCount > 0 && live.ProcessThreadCount > 0 && live.MaxWorkerThreads >= live.MinWorkerThreads);
    }

    [Fact]
    public async Task Startup_service_reports_the_boot_before_and_after_it_ends()
    {
        var bootSource = new TaskCompletionSource<BootStartupResult>();
        var bootResult = new DeferredInitialized<BootStartupResultAccessor>();
        var optionInfo = new DeferredInitialized<ApplicationStartupOptionInfo>();
        var services = new ServiceCollection().BuildServiceProvider();
        using var lifetime = new TestLifetime();
        var service = new StartupService(new HostInitializationTracker(bootSource), bootResult, optionInfo,
            new ShutdownHandler(services, NullLogger<ShutdownHandler>.Instance), lifetime, services,
            NullLogger<StartupService>.Instance);

        var before = await service.GetStartupStatus();
        Assert.Equal(EngineStartupStatus.Starting, before.StartupState.Status);
        Assert.Null(before.StartupOptionInfo);
        Assert.False(before.IsStopping);

        var option = new StartupOption { AppInstanceId = "test", DataDirectory = "/data" };
        optionInfo.Instance = new ApplicationStartupOptionInfo("/profile", option);
        var result = BootStartupResult.Failure(50002, "数据存储未启动");
        bootResult.Instance = new BootStartupResultAccessor(result);
        bootSource.SetResult(result);

        var after = await service.GetStartupDiagnosticInfo();
        Assert.Equal(EngineStartupStatus.Failed, after.StartupState.Status);
        Assert.Equal(50002, after.StartupState.Code);
        Assert.Equal("/profile", after.StartupOptionInfo.ProfileDirectory);
        Assert.NotNull(after.RuntimeEnvironment.PlatformName);

        await service.StopServiceAsync(false);
        Assert.True(lifetime.StopRequested);
        Assert.True((await service.GetStartupStatus()).IsStopping);
    }

    [Fact]
    public async Task Running_program_answers_the_startup_routes_and_stops_on_shutdown()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        var stopped = new TaskCompletionSource();
        host.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.Register(() => stopped.TrySetResult());
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));

            // The boot started the profile's database; once the startup initializers have run, the status says the start is complete.
            var detail = JsonDocument.Parse(await Post(client, "api/Startup/GetStartupStatusDetail"));
            for (var i = 0; i < 120 && detail.RootElement.GetProperty("startupState").GetProperty("status").GetString() == "Starting"; i++)
            {
                await Task.Delay(500);
                detail.Dispose();
                detail = JsonDocument.Parse(await Post(client, "api/Startup/GetStartupStatusDetail"));
            }
            using var finalDetail = detail;
            var state = detail.RootElement.GetProperty("startupState");
            Assert.True(state.GetProperty("status").GetString() == "Completed", state.GetRawText());
            Assert.Equal(args[0].Split('=')[1], detail.RootElement.GetProperty("startupOptionInfo").GetProperty("profileDirectory").GetString());

            using var diagnostic = JsonDocument.Parse(await Post(client, "api/Startup/GetStartupDiagnosticDetail"));
            Assert.True(diagnostic.RootElement.TryGetProperty("runtimeEnvironment", out _));

            Assert.Contains("\"mode\"", await Post(client, "api/Startup/GetPerformanceMode"));
            using (var changed = JsonDocument.Parse(await Post(client, "api/Startup/ChangePerformanceMode", """{"mode":"Normal"}""")))
            {
                Assert.Equal("性能模式已调整，稍后生效", changed.RootElement.GetProperty("message").GetString());
            }

            Assert.Equal("6", await Post(client, "api/startup/get-performance-mode"));
            Assert.Equal("null", await Post(client, "api/startup/change-performance-mode?input=Full"));
            Assert.Equal("10", await Post(client, "api/startup/get-performance-mode"));

            using var pressure = JsonDocument.Parse(await Post(client, "api/runtime/get-thread-pressure"));
            Assert.True(pressure.RootElement.GetProperty("threadPoolThreadCount").GetInt32() > 0);

            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("api/Startup/HideConsole", null)).StatusCode);

            Assert.Equal("null", await Post(client, "api/startup/shutdown"));
            await stopped.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }
        finally
        {
            await host.StopAsync();
        }
    }

    private static async Task<string> Post(HttpClient client, string route, string json = null)
    {
        using var content = json == null ? null : new StringContent(json, System.Text.Encoding.UTF8, "application/json");
        using var response = await client.PostAsync(route, content);
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"{route}: {(int)response.StatusCode} {body}");
        return body;
    }

    private sealed class TestLifetime : IHostApplicationLifetime, IDisposable
    {
        private readonly CancellationTokenSource _stopping = new();

        public bool StopRequested { get; private set; }

        public CancellationToken ApplicationStarted => CancellationToken.None;

        public CancellationToken ApplicationStopping => _stopping.Token;

        public CancellationToken ApplicationStopped => CancellationToken.None;

        public void StopApplication()
        {
            StopRequested = true;
            _stopping.Cancel();
        }

        public void Dispose() => _stopping.Dispose();
    }
}

/// <summary>
/// Tests that change process-wide state (the CPU limit; the program's host, whose start sets <c>AppOptions.Instance</c>) run
/// one after another.
/// </summary>
[CollectionDefinition(nameof(ProcessStateCollection), DisableParallelization = true)]
public class ProcessStateCollection
{
}
