using LCU.State.API.Priravio;
using Priravio;
using Priravio.Redux;
using Priravio.Text;
using Priravio.Text.Split;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The state store of 021 (StoreBase and its async/sync stores): dispatch, reduce, effect and handler rules,
/// versioned snapshots and state events; and the text splitting of 014 that the semantic indexer runs.
/// </summary>
public class ReduxTests
{
    internal sealed class Counter
    {
        public int Count { get; init; }

        public List<string> Log { get; init; } = new();
    }

    internal record Increment(int By);

    internal record Doubled(int From) : Increment(From);

    internal record Logged(string Text);

    internal sealed class TestDispatcher : IDispatcher
    {
    }

    private static ReducerHandler<Counter> IncrementReducer() =>
        new ReducerBuilder<Counter>().On<Increment>((state, action) => new Counter { Count = state.Count + action.By, Log = state.Log });

    private static ReducerHandler<Counter> LogReducer() =>
        new ReducerBuilder<Counter>().On<Logged>((state, action) => new Counter { Count = state.Count, Log = state.Log.Append(action.Text).ToList() });

    [Fact]
    public async Task Dispatch_reduces_matching_actions_into_a_new_versioned_state_and_keeps_old_snapshots()
    {
        var store = new AsyncStore<Counter>(new[] { IncrementReducer() }, new Counter());
        var before = store.GetSnapshot();
        Assert.Equal(-1, before.Version);

        var state = await store.eval_p4(new Increment(2), null);
        Assert.Equal(2, state.Count);
        Assert.Equal(0, store.GetVersion());

        // A derived action type is handled by the reducer of its base type.
        state = await store.eval_p4(new Doubled(3), null);
        Assert.Equal(5, state.Count);
        Assert.Equal(1, store.GetVersion());

        // The earlier snapshot is unchanged.
        Assert.Equal(0, before.State.Count);
        Assert.Equal(-1, before.Version);

        // An action no reducer handles leaves state and version alone.
        var same = await store.eval_p4(new Logged("x"), null);
        Assert.Same(state, same);
        Assert.Equal(1, store.GetVersion());
    }

    [Fact]
    public async Task Effects_run_after_the_reduce_see_the_new_state_and_dispatch_their_follow_up_actions()
    {
        var store = new AsyncStore<Counter>(new[] { IncrementReducer(), LogReducer() }, new Counter());
        var seen = new List<int>();
        store.AddMiddlewares(new[]
        {
            new MiddlewareBuilder<Counter>().On<Increment>((state, action, context) =>
            {
                seen.Add(state.Count);
                return new EffectResult(new Logged("count " + state.Count));
            })
        });

        // an action dispatched before the handlers are added (as the sources' add may come before the store's start)
        await store.eval_p4(new Logged("early"), null);
        var handled = new List<string>();
        store.AddEffects(new[] { new EffectBuilder<Counter>().a<Logged>((state, action) => handled.Add(action.Text + "/" + state.Log.Count)) });

        var reduced = await store.eval_p4(new Increment(4), null);

        Assert.Equal(4, reduced.Count);
        Assert.Equal(new[] { 4 }, seen);
        Assert.Equal(new[] { "early", "count 4" }, store.GetState().Log);
        Assert.Equal(new[] { "count 4/2" }, handled);
        Assert.Equal(2, store.GetVersion()); // three reduces: the early action, the action and its follow-up
    }

    [Fact]
    public async Task An_effect_may_not_dispatch_the_action_type_it_handles_again()
    {
        var store = new AsyncStore<Counter>(new[] { IncrementReducer() }, new Counter());
        store.AddMiddlewares(new[] { new MiddlewareBuilder<Counter>().On<Increment>((state, action, context) => new EffectResult(new Increment(1))) });

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => store.eval_p4(new Increment(1), null));
        Assert.Contains("should not dispatch parent Action type", error.Message);
    }

    [Fact]
    public async Task State_updates_apply_to_the_current_state_and_optimistic_updates_replay_on_version_conflicts()
    {
        var store = new AsyncStore<Counter>(new Counter());

        var state = await store.UpdateAsync(s => new Counter { Count = s.Count + 10 }, null);
        Assert.Equal(10, state.Count);

        await Task.WhenAll(Enumerable.Range(0, 64).Select(_ => Task.Run(() =>
            store.UpdateAsync(s => new Counter { Count = s.Count + 1 }, null, StateUpdateConcurrency.eval_b))));

        Assert.Equal(74, store.GetState().Count);
        Assert.Equal(64, store.GetVersion());
    }

    [Fact]
    public async Task Subscribers_and_state_events_see_the_action_and_the_new_state_until_disposed()
    {
        var store = new AsyncStore<Counter>(new[] { IncrementReducer() }, new Counter());
        var received = new List<(int By, int Count)>();
        var actions = new List<int>();
        var changes = new List<(int Previous, int State)>();

        var subscription = store.eval_z<Increment>((action, state) => received.Add((action.By, state.Count)));
        using var actionSubscription = ((IActionObservable)store).eval_ao<Increment>(action => actions.Add(action.By));
        store.AddBeforeChangeHandler((_, e) => changes.Add((e.PreviousState.Count, e.State.Count)));

        await store.eval_p4(new Increment(2), null);
        subscription.Dispose();
        await store.eval_p4(new Increment(3), null);

        Assert.Equal(new[] { (2, 2) }, received);
        Assert.Equal(new[] { 2, 3 }, actions);
        Assert.Equal(new[] { (0, 2), (2, 5) }, changes);
    }

    [Fact]
    public async Task SetState_resets_the_version_and_raises_StateChanged()
    {
        var store = new AsyncStore<Counter>(new[] { IncrementReducer() }, new Counter());
        await store.eval_p4(new Increment(1), null);
        Counter? replaced = null;
        store.AddStateChangedHandler((_, state) => replaced = state);

        var reset = new Counter { Count = 100 };
        store.SetState(reset);

        Assert.Same(reset, replaced);
        Assert.Same(reset, store.GetState());
        Assert.Equal(-1, store.GetVersion());
    }

    [Fact]
    public async Task Store_features_contribute_reducers_and_the_store_accessor_updates_through_its_dispatcher()
    {
        var store = new AsyncStore<Counter>(new Counter());
        store.AddExtension(new CounterFeature(store));
        var accessor = new AsyncStoreAccessor<Counter>(store, new TestDispatcher());

        await accessor.Dispatch(new Increment(5));
        await accessor.Update(s => new Counter { Count = s.Count * 2 });

        Assert.Equal(10, accessor.GetState().Count);
        Assert.Equal(1, accessor.Version);
        Assert.Equal(10, accessor.GetSnapshot().State.Count);
        Assert.Equal(20, accessor.Select(s => s.Count * 2));
    }

    private sealed class CounterFeature(IAsyncStore<Counter> store) : StoreFeature<Counter>(store)
    {
        public override IEnumerable<ReducerHandler<Counter>> GetReducers(ReducerBuilder<Counter> context)
        {
            yield return context.On<Increment>((state, action) => new Counter { Count = state.Count + action.By });
        }
    }

    [Fact]
    public void The_sync_store_reduces_runs_effects_and_refuses_async_reducers()
    {
        var store = new SyncStore<Counter>(new[] { IncrementReducer(), LogReducer() }, new Counter());
        store.AddMiddlewares(new[] { new MiddlewareBuilder<Counter>().On<Increment>((state, action, context) => new EffectResult(new Logged("+" + action.By))) });

        var state = store.Dispatch(new Increment(3));
        Assert.Equal(3, state.Count);
        Assert.Equal(new[] { "+3" }, store.GetState().Log);

        state = store.Dispatch((Func<Counter, Counter>)(s => new Counter { Count = s.Count + 1, Log = s.Log }));
        Assert.Equal(4, state.Count);

        var asyncReducing = new SyncStore<Counter>(new[] { new ReducerBuilder<Counter>().On<Logged>((s, a, c) => new ValueTask<Counter>(s)) }, new Counter());
        Assert.Throws<StoreException>(() => asyncReducing.Dispatch(new Logged("x")));
    }

    [Fact]
    public void Text_is_split_into_fragments_no_longer_than_the_maximum_whose_offsets_point_into_the_text()
    {
        var text = string.Join("\n", Enumerable.Range(1, 40).Select(i => $"Line {i}: some words, more words; and the end."))
                   + "\n" + new string('x', 300);

        foreach (var option in new[] { SplitOption.Default, new SplitOption(64, default) })
        {
            var fragments = TextSplitUtility.Split(text, option).ToArray();

            Assert.NotEmpty(fragments);
            Assert.All(fragments, f => Assert.InRange(f.Length, 1, option.MaxLength));
            Assert.All(fragments, f => Assert.Equal(text.Substring(f.Offset.Begin, f.Offset.End - f.Offset.Begin), f.Text));
            Assert.True(fragments.Zip(fragments.Skip(1)).All(p => p.First.Offset.End <= p.Second.Offset.Begin));
            Assert.Equal(text.Replace("\n", ""), string.Concat(fragments.Select(f => f.Text)).Replace("\n", ""));
        }
    }

    [Fact]
    public void Html_text_is_the_normalized_inner_text_of_the_page()
    {
        var html = "<html><body><h1>Title</h1>\r\n\r\n\r\n<p>first   line\t here</p>\n<p>second</p></body></html>";

        Assert.Equal("Title\n\nfirst line here\nsecond", HumanReadableTextUtility.GetHtmlText(html));
    }
}
