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
        var changes = new List<gh_eval_be3>();
        owner.eval_d(changes.Add);

        Assert.True(owner.eval_ac());
        Assert.Equal(gh_eval_be3.eval_a, owner.eval_af());

        owner.Pause();
        Assert.True(owner.eval_ab());
        Assert.False(owner.eval_ac());
        Assert.NotNull(owner.PauseTask);
        Assert.Throws<InvalidOperationException>(() => owner.Pause(TimeSpan.FromSeconds(5)));

        owner.Resume();
        Assert.True(owner.eval_ac());

        owner.Cancel("stop");
        Assert.True(owner.eval_o9());
        Assert.True(owner.eval_ae().IsCancellationRequested);
        Assert.NotNull(owner.CancelledTimeUtc);

        Assert.Equal(new[] { gh_eval_be3.eval_b, gh_eval_be3.eval_a, gh_eval_be3.eval_c }, changes);

        var ex = Assert.Throws<OperationCanceledException>(() => owner.Pause());
        Assert.Contains("stop", ex.Message);
        Assert.Throws<OperationCanceledException>(() => owner.eval_pa());
    }

    [Fact]
    public async Task Cancelling_a_paused_owner_cancels_its_pause()
    {
        using var owner = NewOwner();
        owner.Pause();
        var pause = owner.PauseTask!;

        owner.eval_v();

        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => pause);
        Assert.True(owner.eval_o9());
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

        var scope = owner.g();
        Assert.NotNull(owner.EnteredTimeUtc);
        Assert.Throws<InvalidOperationException>(() => owner.g());
        Assert.False(owner.eval_ad().IsCompleted);

        parent.Cancel();
        Assert.True(owner.eval_o9());

        scope.Dispose();
        await owner.eval_ad().WaitAsync(TimeSpan.FromSeconds(5));
        Assert.NotNull(owner.ExitedTimeUtc);
    }

    [Fact]
    public void Owner_reports_its_messages_and_stops_reporting_after_dispose()
    {
        var owner = NewOwner();
        var messages = new List<gh_eval_bes>();
        owner.StateChanged += (_, state) => messages.Add(state);

        owner.eval_f("disk is slow");

        var message = Assert.Single(messages);
        Assert.Equal(gh_eval_bel.Warning, message.Kind);
        Assert.Equal("disk is slow", message.Name);
        Assert.NotNull(owner.eval_i);

        var changes = 0;
        owner.eval_d(_ => changes++);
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

    private static gh_eval_be7<T> Registration<T>(string id, Func<gh_eval_bet, Task<T>> handler, params string[] dependencies)
    {
        var registration = new gh_eval_be7<T>(id, (gh_eval_bfp)id, handler);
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
            seenOwner = context.eval_e();
            Assert.NotNull(context.Services);
            return await gate.Task;
        });

        var run = runner.eval_d(task, task.eval_pb());

        Assert.True(runner.TryGetRunning("Work", out var entry));
        Assert.NotNull(entry.Task.Tracker.StartedAtUtc);
        Assert.Null(entry.Task.Tracker.CompletedAtUtc);
        Assert.Equal("Work", seenOwner.ah());
        Assert.True(seenOwner.eval_ac());
        var duplicate = Record.Exception(() => { _ = runner.eval_d(task, task.eval_pb()); });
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

        var runA = runner.eval_d(a, a.eval_pb());
        var runB = runner.eval_d(b, b.eval_pb());
        await Task.Delay(50);
        Assert.False(runB.IsCompleted);

        first.SetResult(1);
        await runner.eval_h().WaitAsync(TimeSpan.FromSeconds(5));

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
        var failed = runner.eval_d(failing, failing.eval_pb());
        await Assert.ThrowsAsync<InvalidOperationException>(() => failed);
        Assert.Equal("boom", Assert.Single(finished).Exception!.Message);
        Assert.False(runner.TryGetRunning("Fail", out _));

        var waiting = Registration<int>("Wait", async context =>
        {
            await Task.Delay(Timeout.Infinite, context.eval_e().eval_ae());
            return 0;
        });
        var run = runner.eval_d(waiting, waiting.eval_pb());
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
