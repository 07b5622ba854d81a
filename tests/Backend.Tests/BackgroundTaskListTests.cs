using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.CoApp;
using Priravio.CoApp.BackgroundTask;
using Priravio.Event;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.CoApp.BackgroundTask;
using VeltaZa.Core;
using Xunit;
using gh_eval_be0 = VeltaZa.BackgroundTaskOwner;
using gh_eval_bet = TaskContext;
using gh_eval_bfp = VeltaZa.Core.TaskName;

namespace Backend.Tests;

/// <summary>
/// 041's background-task app service: the task list with states (TaskRunner as IBackgroundTaskManager, the startup owners
/// of the app's background services) and the tasks' messages to the clients' hub.
/// </summary>
[Collection(nameof(ProcessStateCollection))]
public class BackgroundTaskListTests
{
    private static TaskRunner NewRunner() =>
        new TaskRunner(new ServiceCollection().AddLogging().BuildServiceProvider(), NullLogger<TaskRunner>.Instance);

    private static DelegateTaskOperation<int> Registration(string id, Func<gh_eval_bet, Task<int>> handler, params string[] dependencies)
    {
        var registration = new DelegateTaskOperation<int>(id, (gh_eval_bfp)id, handler);
        registration.SetDependencies(dependencies.Select(x => TaskIdFactory.Create(x)).ToArray());
        return registration;
    }

    private static BackgroundTaskItem Item(IBackgroundTaskManager manager, string taskId) =>
        manager.GetTasks().Single(x => x.TaskId == taskId);

    [Fact]
    public async Task Manager_lists_waiting_running_paused_completed_and_failed_tasks()
    {
        using var runner = NewRunner();
        IBackgroundTaskManager manager = runner;
        var created = new List<string>();
        manager.TaskCreated += (_, e) => created.Add(e.TaskItem.TaskId);
        var gate = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        gh_eval_be0 ownerA = null;

        var a = Registration("A", async context =>
        {
            ownerA = context.GetOwner();
            return await gate.Task;
        });
        var b = Registration("B", _ => Task.FromResult(2), "A");
        var fail = Registration("Fail", _ => Task.FromException<int>(new InvalidOperationException("boom")));

        var runA = runner.RunAsync(a, a.GetResultType());
        var runB = runner.RunAsync(b, b.GetResultType());
        await Assert.ThrowsAsync<InvalidOperationException>(() => runner.RunAsync(fail, fail.GetResultType()));

        Assert.Equal(new[] { "A", "B", "Fail" }, created);
        Assert.Equal(BackgroundTaskState.Running, Item(manager, "A").State);
        Assert.Equal(BackgroundTaskState.Waiting, Item(manager, "B").State);
        var failed = Item(manager, "Fail");
        Assert.Equal(BackgroundTaskState.Failed, failed.State);
        Assert.Equal("boom", BackgroundTaskStateInfo.From(failed).Error);
        Assert.Equal(MessageLevel.Error, failed.LastMessage?.MessageLevel);

        ownerA.Pause();
        Assert.Equal(BackgroundTaskState.Paused, Item(manager, "A").State);
        ownerA.Resume();
        ownerA.LogWarning("slow disk");
        Assert.Equal(MessageLevel.Warning, Item(manager, "A").LastMessage?.MessageLevel);
        Assert.Equal("slow disk", Item(manager, "A").LastMessage?.Message);

        gate.SetResult(1);
        await Task.WhenAll(runA, runB).WaitAsync(TimeSpan.FromSeconds(5));

        var doneA = BackgroundTaskStateInfo.From(Item(manager, "A"));
        Assert.Equal(BackgroundTaskState.Completed, doneA.State);
        Assert.Equal(MessageLevel.Success, doneA.MessageLevel);
        Assert.NotNull(doneA.StartedTimeUtc);
        Assert.NotNull(doneA.EndedTimeUtc);
        Assert.Equal(BackgroundTaskState.Completed, Item(manager, "B").State);
    }

    [Fact]
    public async Task A_new_run_of_a_task_replaces_its_ended_item_and_a_cancelled_run_is_listed_cancelled()
    {
        var runner = NewRunner();
        IBackgroundTaskManager manager = runner;
        var removed = new List<BackgroundTaskItem>();
        manager.TaskRemoved += (_, e) => removed.Add(e.CreatedArgs.TaskItem);

        var once = Registration("Job", _ => Task.FromResult(1));
        await runner.RunAsync(once, once.GetResultType());
        var first = Item(manager, "Job");

        var forever = Registration("Job", async context =>
        {
            await Task.Delay(Timeout.Infinite, context.GetOwner().GetCancellationToken());
            return 0;
        });
        var run = runner.RunAsync(forever, forever.GetResultType());

        Assert.Same(first, Assert.Single(removed));
        var second = Assert.Single(manager.GetTasks());
        Assert.NotSame(first, second);
        Assert.Equal(BackgroundTaskState.Running, second.State);

        runner.Dispose();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => run.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal(BackgroundTaskState.Cancelled, second.State);
    }

    [Fact]
    public void Startup_owners_are_listed_from_waiting_to_completed()
    {
        var container = new VeltaZa.Backend.Startup.BackgroundServiceContainer();
        var owner = new gh_eval_be0(TaskIdFactory.Create("StartupInitializeManager"));
        container.Register(owner);
        var item = Assert.Single(container.GetTasks());
        Assert.Equal(BackgroundTaskState.Waiting, item.State);

        var scope = owner.Enter();
        Assert.Equal(BackgroundTaskState.Running, item.State);
        scope.Dispose();
        Assert.Equal(BackgroundTaskState.Completed, item.State);

        var other = new gh_eval_be0(TaskIdFactory.Create("Other"));
        container.Register(other);
        container.Stop();
        Assert.Equal(BackgroundTaskState.Cancelled, container.GetTasks()[1].State);
    }

    private sealed class RecordingBus : IEventBus
    {
        public readonly System.Collections.Concurrent.BlockingCollection<(string Method, string TaskId, string Message, MessageLevel Level)> Sent = new();

        public void Queue(string method, object[] args)
        {
            // The ring reuses its event objects: read the change when it is handed over.
            var change = (BackgroundTaskChangeData)args[0];
            Sent.Add((method, change.TaskId, change.Message, change.MessageLevel));
        }
    }

    [Fact]
    public async Task Messages_of_the_managers_tasks_go_to_the_clients_as_notify_alive()
    {
        using var runner = NewRunner();
        var bus = new RecordingBus();
        using var executeHandler = new BackgroundTaskExecuteItemHandler(bus, NullLogger<BackgroundTaskExecuteItemHandler>.Instance);
        using var operateHandler = new BackgroundTaskAppServiceOperateHandler(runner, executeHandler, NullLogger<BackgroundTaskAppServiceOperateHandler>.Instance);
        await operateHandler.InitializeAsync(null);

        var task = Registration("Scan", context =>
        {
            context.GetOwner().LogInformation("scanning");
            return Task.FromResult(1);
        });
        await runner.RunAsync(task, task.GetResultType()).WaitAsync(TimeSpan.FromSeconds(5));

        Assert.True(bus.Sent.TryTake(out var first, TimeSpan.FromSeconds(5)));
        Assert.Equal(("BackgroundTaskNotifyAlive", "Scan", "scanning", MessageLevel.Information), first);
        Assert.True(bus.Sent.TryTake(out var last, TimeSpan.FromSeconds(5)));
        Assert.Equal(("BackgroundTaskNotifyAlive", "Scan", "Completed", MessageLevel.Success), last);
    }

    [Fact]
    public async Task Running_program_lists_its_background_tasks_with_their_states()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            Dictionary<string, string> states = new();
            for (var i = 0; i < 240; i++)
            {
                using var json = JsonDocument.Parse(await client.GetStringAsync("api/app/background-task/background-tasks"));
                states = json.RootElement.EnumerateArray()
                    .ToDictionary(x => x.GetProperty("taskId").GetString(), x => x.GetProperty("state").GetString());
                if (states.GetValueOrDefault("StartupInitializeManager") == "Completed" && states.ContainsKey("VolumeChangeDetect"))
                {
                    break;
                }
                await Task.Delay(250);
            }

            Assert.Equal("Completed", states["StartupInitializeManager"]);
            Assert.Equal("Completed", states["FileSystemSourceLoad"]);
            Assert.Equal("Running", states["VolumeChangeDetect"]);
        }
        finally
        {
            await host.StopAsync();
        }
    }
}

/// <summary>
/// 041's SQL dialect (gh_eval_bg as MySqlCompatibleDialect): LIKE patterns, quoting and the exceptions it recognises.
/// </summary>
public class SqlDialectTests
{
    private static readonly ISqlDialect Dialect = new MySqlCompatibleDialect();

    [Fact]
    public void Like_patterns_escape_backslashes_and_match_under_a_directory()
    {
        var sep = System.IO.Path.DirectorySeparatorChar;
        Assert.Equal("%abc%", Dialect.ContainsPattern("abc"));
        Assert.Equal(@"a\\b", Dialect.EscapeLikeEscapeChar(@"a\b"));
        Assert.Equal($"docs{sep}%", Dialect.UnderDirectoryPattern("docs"));
        Assert.Equal($"docs{sep}%", Dialect.UnderDirectoryPattern($"docs{sep}"));
        Assert.Equal($"%docs{sep}%", Dialect.ContainsDirectoryPattern("docs"));
    }

    [Fact]
    public void Names_are_quoted_once()
    {
        Assert.Equal("`tz_File`", Dialect.QuoteTable("tz_File"));
        Assert.Equal("`tz_File`", Dialect.QuoteTable("`tz_File`"));
        Assert.Equal("`a``b`", Dialect.QuoteColumn("a`b"));
    }

    [Fact]
    public void Timeouts_unique_violations_and_duplicate_paths_are_recognised_through_inner_exceptions()
    {
        Assert.True(Dialect.IsTimeout(new Exception("outer", new Exception("x", new TimeoutException()))));
        Assert.True(Dialect.IsTimeout(new Exception("The Command Timeout expired before the operation completed.")));
        Assert.False(Dialect.IsTimeout(new InvalidOperationException("other")));

        Assert.True(Dialect.IsUniqueViolation(new Exception("outer", new Exception("Duplicate entry 'x' for key 'PRIMARY'"))));
        Assert.True(Dialect.IsUniqueViolation(new Exception("constraint failed: UNIQUE")));
        Assert.False(Dialect.IsUniqueViolation(new Exception("deadlock")));

        Assert.True(Dialect.IsDuplicatePath(new Exception("Duplicate entry '/a' for key 'idx_tz_FileSystem_Path'")));
        Assert.False(Dialect.IsDuplicatePath(new Exception("Duplicate entry '1' for key 'PRIMARY'")));
    }
}
