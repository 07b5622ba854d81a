using Castle.MicroKernel.Registration;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using VeltaZa.Core;
using Xunit;
using gh_eval_be0 = VeltaZa.BackgroundTaskOwner;
using gh_eval_bes = StatusItem;
using gh_eval_bet = TaskContext;
using gh_eval_bfp = VeltaZa.Core.TaskName;

namespace Backend.Tests;

public class BackgroundTaskTests
{
    private static gh_eval_be0 NewOwner(string id = "Test") => new gh_eval_be0(TaskIdFactory.Create(id));

    [Fact]
    public void Owner_starts_running_and_moves_through_pause_resume_and_cancel()
    {
        using var owner = NewOwner();
        var changes = new List<BackgroundTaskStatus>();
        owner.OnStatusChanged(changes.Add);

        Assert.True(owner.IsRunning());
        Assert.Equal(BackgroundTaskStatus.eval_a, owner.GetStatus());

        owner.Pause();
        Assert.True(owner.IsPaused());
        Assert.False(owner.IsRunning());
        Assert.NotNull(owner.PauseTask);
        Assert.Throws<InvalidOperationException>(() => owner.Pause(TimeSpan.FromSeconds(5)));

        owner.Resume();
        Assert.True(owner.IsRunning());

        owner.Cancel("stop");
        Assert.True(owner.IsCancelled());
        Assert.True(owner.GetCancellationToken().IsCancellationRequested);
        Assert.NotNull(owner.CancelledTimeUtc);

        Assert.Equal(new[] { BackgroundTaskStatus.eval_b, BackgroundTaskStatus.eval_a, BackgroundTaskStatus.eval_c }, changes);

        var ex = Assert.Throws<OperationCanceledException>(() => owner.Pause());
        Assert.Contains("stop", ex.Message);
        Assert.Throws<OperationCanceledException>(() => owner.ThrowCancelled());
    }

    [Fact]
    public async Task Cancelling_a_paused_owner_cancels_its_pause()
    {
        using var owner = NewOwner();
        owner.Pause();
        var pause = owner.PauseTask!;

        owner.Cancel();

        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => pause);
        Assert.True(owner.IsCancelled());
    }

    [Fact]
    public async Task Timed_pause_ends_by_itself()
    {
        using var owner = NewOwner();
        owner.Pause(TimeSpan.FromMilliseconds(50));

        await owner.PauseTask!.WaitAsync(TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task Owner_follows_the_parent_token_and_completes_when_its_work_exits()
    {
        using var parent = new CancellationTokenSource();
        using var owner = new gh_eval_be0(TaskIdFactory.Create("Child"), parent.Token);

        var scope = owner.Enter();
        Assert.NotNull(owner.EnteredTimeUtc);
        Assert.Throws<InvalidOperationException>(() => owner.Enter());
        Assert.False(owner.GetCompletion().IsCompleted);

        parent.Cancel();
        Assert.True(owner.IsCancelled());

        scope.Dispose();
        await owner.GetCompletion().WaitAsync(TimeSpan.FromSeconds(5));
        Assert.NotNull(owner.ExitedTimeUtc);
    }

    [Fact]
    public void Owner_reports_its_messages_and_stops_reporting_after_dispose()
    {
        var owner = NewOwner();
        var messages = new List<gh_eval_bes>();
        owner.StateChanged += (_, state) => messages.Add(state);

        owner.LogWarning("disk is slow");

        var message = Assert.Single(messages);
        Assert.Equal(TaskMessageLevel.Warning, message.Kind);
        Assert.Equal("disk is slow", message.Name);
        Assert.NotNull(owner.LastAliveTimeUtc);

        var changes = 0;
        owner.OnStatusChanged(_ => changes++);
        owner.Dispose();
        Assert.True(owner.IsDisposed);
        Assert.Throws<ObjectDisposedException>(() => owner.Cancel("late"));
        Assert.Equal(0, changes);
    }

    private static TaskRunner NewRunner()
    {
        var services = new ServiceCollection().AddLogging().BuildServiceProvider();
        return new TaskRunner(services, NullLogger<TaskRunner>.Instance);
    }

    private static DelegateTaskOperation<T> Registration<T>(string id, Func<gh_eval_bet, Task<T>> handler, params string[] dependencies)
    {
        var registration = new DelegateTaskOperation<T>(id, (gh_eval_bfp)id, handler);
        registration.SetDependencies(dependencies.Select(x => TaskIdFactory.Create(x)).ToArray());
        return registration;
    }

    [Fact]
    public async Task Runner_runs_a_task_tracks_it_while_running_and_releases_it_at_the_end()
    {
        using var runner = NewRunner();
        var gate = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        gh_eval_be0 seenOwner = null;
        var finished = new List<TaskFinishedEventArgs>();
        runner.TaskFinished += (_, e) => finished.Add(e);

        var task = Registration<int>("Work", async context =>
        {
            seenOwner = context.GetOwner();
            Assert.NotNull(context.Services);
            return await gate.Task;
        });

        var run = runner.RunAsync(task, task.GetResultType());

        Assert.True(runner.TryGetRunning("Work", out var entry));
        Assert.NotNull(entry.Task.Tracker.StartedAtUtc);
        Assert.Null(entry.Task.Tracker.CompletedAtUtc);
        Assert.Equal("Work", seenOwner.GetTaskId());
        Assert.True(seenOwner.IsRunning());
        var duplicate = Record.Exception(() => { _ = runner.RunAsync(task, task.GetResultType()); });
        Assert.IsType<InvalidOperationException>(duplicate);

        gate.SetResult(42);
        await run.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(42, ((Task<int>)run).Result);
        Assert.NotNull(entry.Task.Tracker.CompletedAtUtc);
        Assert.False(runner.TryGetRunning("Work", out _));
        Assert.True(seenOwner.IsDisposed);
        var done = Assert.Single(finished);
        Assert.Null(done.Exception);
    }

    [Fact]
    public async Task Runner_waits_for_a_running_dependency_before_starting_a_task()
    {
        using var runner = NewRunner();
        var first = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        var order = new List<string>();

        var a = Registration<int>("A", async _ =>
        {
            var value = await first.Task;
            lock (order) order.Add("A");
            return value;
        });
        var b = Registration<int>("B", _ =>
        {
            lock (order) order.Add("B");
            return Task.FromResult(2);
        }, "A", "B");

        var runA = runner.RunAsync(a, a.GetResultType());
        var runB = runner.RunAsync(b, b.GetResultType());
        await Task.Delay(50);
        Assert.False(runB.IsCompleted);

        first.SetResult(1);
        await runner.WaitForRunningTasksAsync().WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(new[] { "A", "B" }, order);
        Assert.True(runA.IsCompletedSuccessfully);
        Assert.True(runB.IsCompletedSuccessfully);
    }

    [Fact]
    public async Task Runner_reports_a_failing_task_and_cancels_running_tasks_when_disposed()
    {
        var runner = NewRunner();
        var finished = new List<TaskFinishedEventArgs>();
        runner.TaskFinished += (_, e) => finished.Add(e);

        var failing = Registration<int>("Fail", _ => Task.FromException<int>(new InvalidOperationException("boom")));
        var failed = runner.RunAsync(failing, failing.GetResultType());
        await Assert.ThrowsAsync<InvalidOperationException>(() => failed);
        Assert.Equal("boom", Assert.Single(finished).Exception!.Message);
        Assert.False(runner.TryGetRunning("Fail", out _));

        var waiting = Registration<int>("Wait", async context =>
        {
            await Task.Delay(Timeout.Infinite, context.GetOwner().GetCancellationToken());
            return 0;
        });
        var run = runner.RunAsync(waiting, waiting.GetResultType());
        runner.Dispose();

        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => run.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal(2, finished.Count);
    }

    [Fact]
    public void Batching_hands_out_batches_of_the_given_size_in_order()
    {
        var batches = new List<int[]>();
        var results = EnumerableBatching.SelectManyInBatches<int, int, IEnumerable<int>>(
            Enumerable.Range(1, 7), 3, batch =>
            {
                batches.Add(batch.ToArray());
                return batch.Select(x => x * 10);
            }).ToList();

        Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70 }, results);
        Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7 } }, batches);
    }

    [Fact]
    public void Batching_takes_a_small_list_whole_and_pages_a_large_collection()
    {
        var small = new List<int> { 1, 2 };
        var seen = new List<IList<int>>();
        var results = EnumerableBatching.SelectManyInBatches<int, int, List<int>>(small, 5, batch =>
        {
            seen.Add(batch);
            return batch;
        }).ToList();
        Assert.Same(small, Assert.Single(seen));
        Assert.Equal(small, results);

        var large = Enumerable.Range(0, 10).ToList();
        var sizes = new List<int>();
        var all = EnumerableBatching.SelectManyInBatches<int, int, List<int>>(large, 4, batch =>
        {
            sizes.Add(batch.Count);
            return batch.ToArray();
        }).ToList();
        Assert.Equal(large, all);
        Assert.Equal(new[] { 4, 4, 2 }, sizes);

        Assert.Empty(EnumerableBatching.SelectManyInBatches<int, int, List<int>>(new List<int>(), 4,
            batch => throw new InvalidOperationException("no batch for an empty source")));
    }

    [Fact]
    public void Pooled_list_grows_clears_and_returns_its_buffer()
    {
        var list = new Collections.Pooled.PooledList<string>(2);
        list.AddRange(new[] { "a", "b", "c" });
        list.Insert(1, "x");
        Assert.Equal(new[] { "a", "x", "b", "c" }, list);
        Assert.True(list.Remove("x"));
        Assert.Equal(2, list.IndexOf("c"));
        list.Clear();
        Assert.Empty(list);
        list.Add("d");
        Assert.Equal("d", list[0]);
        list.Dispose();
        Assert.Empty(list);
    }
}

public class StartupFlowTests
{
    private sealed class Journal
    {
        private readonly List<string> _entries = new();

        public void Add(string entry)
        {
            lock (_entries) _entries.Add(entry);
        }

        public string[] Entries
        {
            get { lock (_entries) return _entries.ToArray(); }
        }
    }

    private sealed class PreInit(Journal journal) : Priravio.Startup.Init.IPreInit
    {
        public Task PreInitAsync(IServiceScopeContext context)
        {
            journal.Add("pre-init");
            return Task.CompletedTask;
        }
    }

    private sealed class Init(Journal journal) : Priravio.Startup.Init.IInit
    {
        public void b5(IServiceScopeContext context) => journal.Add("init");
    }

    private sealed class AsyncInit(Journal journal) : IAsyncInitService
    {
        public async Task InitAsync(IServiceScopeContext context)
        {
            await Task.Yield();
            Assert.NotNull(context.GetServiceProvider());
            journal.Add("async-init");
        }
    }

    private sealed class ResourceInit(Journal journal) : IInitWithContext<NamedValue>
    {
        public Task InitAsync(NamedValue context)
        {
            journal.Add("resource-init " + Path.GetFileName(context.GetValue().TrimEnd('/')));
            return Task.CompletedTask;
        }
    }

    private sealed class AfterInit(Journal journal) : Priravio.Startup.Init.IPostInit
    {
        public Task AfterInitAsync(IServiceScopeContext context)
        {
            journal.Add("after-init");
            return Task.CompletedTask;
        }
    }

    private sealed class TaskSource(Journal journal) : IEntrySource
    {
        public async IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext context, gh_eval_be0 options)
        {
            await Task.Yield();
            yield return new DelegateTaskOperation<int>("Index", "Index", async task =>
            {
                await Task.Delay(20);
                journal.Add("task Index by " + task.GetOwner().GetTaskId());
                return 1;
            });
            var report = new DelegateTaskOperation<int>("Report", "Report", task =>
            {
                journal.Add("task Report");
                return Task.FromResult(2);
            });
            report.SetDependencies(new[] { TaskIdFactory.Create("Index") });
            yield return report;
        }
    }

    [Fact]
    public async Task Hosted_service_runs_the_startup_phases_in_order_then_the_background_tasks_of_each_source()
    {
        var journal = new Journal();
        var services = new ServiceCollection();
        var container = new Castle.Windsor.WindsorContainer();
        services.AddSingleton<Castle.Windsor.IWindsorContainer>(container);
        services.AddLogging();
        services.AddSingleton<Microsoft.Extensions.Logging.ILoggerProvider>(NullLoggerProvider.Instance);
        var boot = new TaskCompletionSource<VeltaZa.Backend.Application.Startup.BootStartupResult>();
        boot.SetResult(VeltaZa.Backend.Application.Startup.BootStartupResult.Success());
        services.AddSingleton(new VeltaZa.Backend.Application.Startup.HostInitializationTracker(boot));
        var lifetime = new Microsoft.Extensions.Hosting.Internal.ApplicationLifetime(NullLogger<Microsoft.Extensions.Hosting.Internal.ApplicationLifetime>.Instance);
        services.AddSingleton<Microsoft.Extensions.Hosting.IHostApplicationLifetime>(lifetime);
        var session = new Castle.DynamicProxy.ProxyGenerator().CreateInterfaceProxyWithoutTarget<NHibernate.IStatelessSession>();

        container.Register(
            Component.For<IServiceScopeContext>().ImplementedBy<ServiceScopeContext>().LifestyleMsScoped(),
            Component.For<IDiagnosticsProvider>().ImplementedBy<Priravio.DiagnosticsProvider>(),
            Component.For<AppLifetimeManager>().LifestyleSingleton(),
            Component.For<IStartupServiceListBuilder>().ImplementedBy<StartupServiceListBuilder>().LifestyleSingleton(),
            Component.For<StoreInitializer>().LifestyleSingleton(),
            Component.For<AllStoresInitializer>().LifestyleSingleton(),
            Component.For<BootCompletionAwaiter>().LifestyleSingleton(),
            Component.For<VeltaZa.Common.ModulePaths>().LifestyleSingleton(),
            Component.For<TaskRunner>().LifestyleSingleton(),
            Component.For<IStartupInitializeManager>().ImplementedBy<StartupInitializeManager>().LifestyleSingleton(),
            Component.For<NHibernate.IStatelessSession>().Instance(session),
            Component.For<Journal>().Instance(journal),
            Component.For<Priravio.Startup.Init.IPreInit>().ImplementedBy<PreInit>(),
            Component.For<Priravio.Startup.Init.IInit>().ImplementedBy<Init>(),
            Component.For<IAsyncInitService>().ImplementedBy<AsyncInit>(),
            Component.For<IInitWithContext<NamedValue>>().ImplementedBy<ResourceInit>(),
            Component.For<Priravio.Startup.Init.IPostInit>().ImplementedBy<AfterInit>(),
            Component.For<IEntrySource>().ImplementedBy<TaskSource>());
        var provider = Castle.Windsor.MsDependencyInjection.WindsorRegistrationHelper.CreateServiceProvider(container, services);

        var hosted = new VeltaZa.Backend.Startup.StartupHostedService(provider.GetRequiredService<IServiceScopeFactory>(),
            NullLogger<VeltaZa.Backend.Startup.StartupHostedService>.Instance, provider.GetRequiredService<AppLifetimeManager>());
        await hosted.StartAsync(CancellationToken.None);
        await hosted.ExecuteTask!.WaitAsync(TimeSpan.FromSeconds(10));

        var startup = await provider.GetRequiredService<IStartupInitializeManager>().WaitForStartupAsync();
        Assert.Null(startup.Exception);
        Assert.NotNull(startup.TraceObject);
        Assert.Equal(new[]
        {
            "pre-init", "init", "async-init", "resource-init Resource", "after-init", "task Index by Index", "task Report"
        }, journal.Entries);
        Assert.False(provider.GetRequiredService<TaskRunner>().TryGetRunning("Index", out _));

        await hosted.StopAsync(CancellationToken.None);
        hosted.Dispose();
        container.Dispose();
    }
}

public class CommonHelperTests
{
    private sealed class Marker
    {
        public bool? HasPured { get; set; }

        public VeltaZa.FileSystem.PerformanceMode Mode { get; set; }
    }

    [Fact]
    public void Json_text_round_trips_and_writes_enums_by_name()
    {
        var json = JsonTextHelper.ToJson(new Marker { HasPured = true, Mode = VeltaZa.FileSystem.PerformanceMode.Normal });
        Assert.Contains("\"Normal\"", json);

        var back = JsonTextHelper.Deserialize<Marker>(json);
        Assert.True(back.HasPured);
        Assert.Equal(VeltaZa.FileSystem.PerformanceMode.Normal, back.Mode);
    }

    [Fact]
    public void Base64_text_round_trips_and_is_recognised()
    {
        var encoded = VeltaZa.Backend.Common.Base64Helper.Encode("后台任务 background task");
        Assert.Equal("后台任务 background task", VeltaZa.Backend.Common.Base64Helper.Decode(encoded));
        Assert.True(VeltaZa.Base64Text.IsLikelyBase64(encoded));
        Assert.False(VeltaZa.Base64Text.IsLikelyBase64("not base64 at all!"));
        Assert.False(VeltaZa.Base64Text.IsLikelyBase64("c2hvcnQ="));
    }

    [Fact]
    public void Task_names_and_ids_format_as_the_log_shows_them()
    {
        var name = TaskIdFactory.CreateTaskName("Scan", "daily");
        Assert.Equal("Scan（daily）", name.GetDisplayName());
        var id = TaskIdFactory.Create("Scan.1", name);
        Assert.Equal("Scan.1", (string)id);
        Assert.Equal("Scan.1.Scan（daily）", id.ToString());
        var built = (TaskIdentifier)TaskIdFactory.CreateBuilder("Job").WithTaskName("Job", "x").Full().Build();
        Assert.True(built.Options.Level.IsFull);
        Assert.Equal("Scan", (string)TaskName.FromShortName("Scan"));
    }
}

/// <summary>
/// The background-task notification queue (BackgroundTaskNotifier over a Disruptor ring with the handler gh_eval_g4 that hands each
/// event to the hub), the task manager's state messages, and the background tasks of the running program.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class BackgroundTaskQueueTests
{
    private sealed record Sent(string Method, string TaskId, string TaskName, TaskMessageLevel Level, string Message);

    private sealed class RecordingClients : Microsoft.AspNetCore.SignalR.IHubClients, Microsoft.AspNetCore.SignalR.IClientProxy
    {
        public readonly System.Collections.Concurrent.BlockingCollection<Sent> Sent = new();

        public Task SendCoreAsync(string method, object[] args, CancellationToken cancellationToken = default)
        {
            // The ring reuses its event objects: read the message when it is handed over.
            switch (args[0])
            {
                case VeltaZa.Common.BackgroundTaskAliveMessage alive:
                    Sent.Add(new Sent(method, alive.TaskId, alive.TaskName, alive.Level, alive.Message));
                    break;
                case VeltaZa.Common.BackgroundTaskLogMessage log:
                    Sent.Add(new Sent(method, null, null, log.Level, log.Message));
                    break;
            }
            return Task.CompletedTask;
        }

        public Microsoft.AspNetCore.SignalR.IClientProxy All => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy AllExcept(IReadOnlyList<string> excludedConnectionIds) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy Client(string connectionId) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy Clients(IReadOnlyList<string> connectionIds) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy Group(string groupName) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy GroupExcept(string groupName, IReadOnlyList<string> excludedConnectionIds) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy Groups(IReadOnlyList<string> groupNames) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy User(string userId) => this;
        public Microsoft.AspNetCore.SignalR.IClientProxy Users(IReadOnlyList<string> userIds) => this;
    }

    private sealed class RecordingHub(RecordingClients clients) : Microsoft.AspNetCore.SignalR.IHubContext<AutoStartupHub>
    {
        public Microsoft.AspNetCore.SignalR.IHubClients Clients => clients;
        public Microsoft.AspNetCore.SignalR.IGroupManager Groups => null;
    }

    private static Sent Next(RecordingClients clients)
    {
        Assert.True(clients.Sent.TryTake(out var sent, TimeSpan.FromSeconds(5)), "nothing reached the hub");
        return sent;
    }

    [Fact]
    public void Notifier_queues_task_states_and_messages_and_hands_them_to_the_hub_in_order()
    {
        var clients = new RecordingClients();
        var notifier = new BackgroundTaskNotifier(NullLogger<BackgroundTaskNotifier>.Instance, new HubMessenger(new RecordingHub(clients)));
        notifier.b5(null);
        using var owner = new gh_eval_be0(TaskIdFactory.Create("Scan", TaskIdFactory.CreateTaskName("Scan", "daily")));

        notifier.Publish(owner, new gh_eval_bes(TaskMessageLevel.Warning, "disk is slow", null, null, false));
        notifier.Publish(owner, new gh_eval_bes(TaskMessageLevel.Information, "done", null, null, false), "Scan/Alive");
        notifier.Publish("plain text");
        notifier.Publish("Progress", TaskMessageLevel.Error, "x");

        Assert.Equal(new Sent("BackgroundTaskNotifyAlive", "Scan", "Scan（daily）", TaskMessageLevel.Warning, "disk is slow"), Next(clients));
        Assert.Equal(new Sent("Scan/Alive", "Scan", "Scan（daily）", TaskMessageLevel.Information, "done"), Next(clients));
        Assert.Equal(new Sent("CommonMessage", null, null, TaskMessageLevel.CommonMessage, "plain text"), Next(clients));
        var error = Next(clients);
        Assert.Equal("Progress", error.Method);
        Assert.Equal(TaskMessageLevel.Error, error.Level);
    }

    private sealed class Slot : VeltaZa.Backend.Utils.IFlushable
    {
        public int Value;

        public void Reset() => Value = 0;

        public void Flush()
        {
        }
    }

    private sealed class CountingHandler : Disruptor.IWorkHandler<Slot>, VeltaZa.Backend.Utils.IFlushable, IDisposable
    {
        public int Sum;
        public int Count;
        public int Flushed;
        public bool Disposed;

        public void OnEvent(Slot evt)
        {
            Interlocked.Add(ref Sum, evt.Value);
            Interlocked.Increment(ref Count);
        }

        public void Reset()
        {
        }

        public void Flush() => Flushed++;

        public void Dispose() => Disposed = true;
    }

    [Fact]
    public async Task Worker_pool_sizes_its_ring_from_the_worker_count_and_its_workers_take_every_event()
    {
        Assert.True(VeltaZa.Backend.Utils.DisruptorExtensions.IsPowerOfTwo(16));
        Assert.False(VeltaZa.Backend.Utils.DisruptorExtensions.IsPowerOfTwo(36));
        Assert.False(VeltaZa.Backend.Utils.DisruptorExtensions.IsPowerOfTwo(0));
        Assert.Equal(16, VeltaZa.Backend.Utils.DisruptorExtensions.CreateWorkerPool(() => new Slot(), 3, new CountingHandler()).RingBuffer.BufferSize);

        var handler = new CountingHandler();
        var disruptor = VeltaZa.Backend.Utils.DisruptorExtensions.CreateWorkerPool(() => new Slot(), 5, handler);
        Assert.Equal(64, disruptor.RingBuffer.BufferSize);
        var pool = new VeltaZa.Backend.Utils.DisruptorWorkerPool<Slot>(disruptor, new Disruptor.IWorkHandler<Slot>[] { handler, new CountingHandler() });
        pool.Start();
        try
        {
            for (var i = 1; i <= 200; i++)
            {
                var sequence = i % 2 == 0 ? pool.Next(TimeSpan.FromSeconds(1)) : VeltaZa.Backend.Utils.DisruptorExtensions.NextOrFlush(disruptor, TimeSpan.FromSeconds(1));
                pool.EventRingBuffer[sequence].Value = i;
                pool.EventRingBuffer.Publish(sequence);
            }
            for (var i = 0; i < 100 && Volatile.Read(ref handler.Count) < 200; i++)
            {
                await Task.Delay(50);
            }
            Assert.Equal(200, handler.Count);
            Assert.Equal(200 * 201 / 2, handler.Sum);
            Assert.Equal(disruptor.RingBuffer.Cursor + 1, VeltaZa.Backend.Utils.DisruptorExtensions.NextWithTimeout(disruptor.RingBuffer, TimeSpan.FromSeconds(1)));
        }
        finally
        {
            ((Disruptor.Dsl.Disruptor<Slot>)pool).Halt();
        }

        pool.Flush();
        pool.Dispose();
        Assert.Equal(1, handler.Flushed);
        Assert.True(handler.Disposed);
    }

    private sealed class RecordingLogger : Microsoft.Extensions.Logging.ILogger<TaskRunner>
    {
        public readonly List<(Microsoft.Extensions.Logging.LogLevel Level, string Text)> Entries = new();

        public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => true;

        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state,
            Exception exception, Func<TState, Exception, string> formatter)
        {
            lock (Entries) Entries.Add((logLevel, formatter(state, exception)));
        }
    }

    [Fact]
    public async Task Runner_logs_the_state_messages_of_its_tasks_at_their_level_and_their_end()
    {
        var logger = new RecordingLogger();
        using var runner = new TaskRunner(new ServiceCollection().AddLogging().BuildServiceProvider(), logger);
        var task = new DelegateTaskOperation<int>("Index", (gh_eval_bfp)"Index", context =>
        {
            var owner = context.GetOwner();
            owner.LogWarning("slow disk");
            owner.LogError("bad file");
            owner.NotifyAlive();
            owner.Pause();
            Assert.True(owner.IsPaused());
            owner.Resume();
            Assert.True(owner.IsRunning());
            return Task.FromResult(1);
        });

        await runner.RunAsync(task, task.GetResultType()).WaitAsync(TimeSpan.FromSeconds(5));

        lock (logger.Entries)
        {
            Assert.Contains((Microsoft.Extensions.Logging.LogLevel.Warning, "Background task Index: slow disk"), logger.Entries);
            Assert.Contains((Microsoft.Extensions.Logging.LogLevel.Error, "Background task Index: bad file"), logger.Entries);
            Assert.DoesNotContain(logger.Entries, e => e.Text == "Background task Index: ");
            Assert.Equal("Background task Index completed", logger.Entries[^1].Text);
        }
    }

    [Fact]
    public async Task Running_program_runs_the_background_tasks_of_its_task_sources()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = VeltaZa.Backend.Application.Startup.ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            var runner = host.Services.GetRequiredService<TaskRunner>();
            TaskRunner.RunningEntry entry = null;
            // The task is listed as soon as the manager takes it, and marked started once it runs.
            for (var i = 0; i < 240 && !(runner.TryGetRunning("VolumeChangeDetect", out entry) && entry.Task.Tracker.StartedAtUtc != null); i++)
            {
                await Task.Delay(250);
            }

            Assert.NotNull(entry);
            Assert.Equal("磁盘挂载变更检测", entry.Task.Key.GetDisplayName());
            Assert.NotNull(entry.Task.Tracker.StartedAtUtc);
            Assert.Null(entry.Task.Tracker.CompletedAtUtc);
            Assert.True(entry.Task.Tracker.Owner.IsRunning());
            Assert.False(entry.Completion.IsCompleted);
        }
        finally
        {
            await host.StopAsync();
        }
    }
}

/// <summary>
/// The clients' hub of the running program (/signalr): a client receives the background tasks' messages and the source added.
/// </summary>
public class ClientHubTests
{
    [Fact]
    public async Task Hub_client_receives_the_added_source_and_BackgroundTaskNotifyAlive_while_it_is_indexed()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hub-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(folder, "note.txt"), "hub notification text");
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = VeltaZa.Backend.Application.Startup.ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            var received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            await using var connection = new HubConnectionBuilder()
                .WithUrl($"http://127.0.0.1:{port}/signalr").Build();
            connection.On<System.Text.Json.JsonElement>("BackgroundTaskNotifyAlive", message => received.TrySetResult(message.GetRawText()));
            var sourceAdded = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            connection.On<System.Text.Json.JsonElement>("Source/AddFileSystemSource", message => sourceAdded.TrySetResult(message.GetRawText()));
            await connection.StartAsync();

            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            // the sources' store gets its effects (the notifications) at the start, before the start tasks run
            for (var i = 0; i < 240 && !(await client.GetStringAsync("api/app/background-task/background-tasks")).Contains("FileSystemSourceLoad"); i++)
            {
                await Task.Delay(250);
            }

            var added = false;
            for (var i = 0; i < 60 && !added; i++)
            {
                using var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(new { path = folder }), System.Text.Encoding.UTF8, "application/json");
                added = (await client.PostAsync("api/search-sources/add", content)).IsSuccessStatusCode;
                if (!added)
                {
                    await Task.Delay(500); // the database may still be starting
                }
            }
            Assert.True(added);
            Assert.False(string.IsNullOrEmpty(await received.Task.WaitAsync(TimeSpan.FromSeconds(60))));
            Assert.Contains(Path.GetFileName(folder), await sourceAdded.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }
}
