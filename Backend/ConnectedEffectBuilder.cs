/*
 * Registers effect handlers on the source store for one action type; each On wraps the caller's
 * handler in an EffectHandler, adds it to the source and returns this builder so calls chain. When
 * a handler yields an EffectResult, directly or via a ValueTask, that result goes to
 * EffectDispatcher with both stores, the context's dispatcher and the action type.
 */
using System;
using System.Threading.Tasks;
using Priravio;

internal class ConnectedEffectBuilder<T0, T1, T2> where T0 : class, new() where T1 : class, new()
{
    private readonly IStore<T0> source;
    private readonly IAsyncStore<T1> target;
    private readonly ActionType host;

    public ConnectedEffectBuilder(IStore<T0> source, IAsyncStore<T1> target, ActionType host)
    {
        this.source = source;
        this.target = target;
        this.host = host;
    }

    public ConnectedEffectBuilder<T0, T1, T2> On(Func<T0, EffectDispatchContext, EffectResult> handler)
    {
        var subscription = new EffectHandler<T0>(host, async (item, context) =>
        {
            var reaction = handler(item, context);
            // A null result ends the effect without dispatching anything to the target store.
            if (reaction != null)
                await EffectDispatcher.DispatchEffectAction(source, target, context.Dispatcher!, host, reaction);
        });
        source.AddEffects(new[] { subscription });
        return this;
    }

    public ConnectedEffectBuilder<T0, T1, T2> On(Func<T0, EffectDispatchContext, ValueTask<EffectResult?>?> handler)
    {
        var subscription = new EffectHandler<T0>(host, async (item, context) =>
        {
            ValueTask<EffectResult?>? pending = handler(item, context);
            // A handler may return a null ValueTask to skip the result step entirely, or a
            // completed one holding null, which also dispatches nothing.
            if (pending.HasValue)
            {
                var reaction = await pending.Value;
                if (reaction != null)
                    await EffectDispatcher.DispatchEffectAction(source, target, context.Dispatcher!, host, reaction);
            }
        });
        source.AddEffects(new[] { subscription });
        return this;
    }

    public ConnectedEffectBuilder<T0, T1, T2> On(Action<T0, EffectDispatchContext> handler)
    {
        // The action is registered as is, so nothing is dispatched afterward.
        var subscription = new EffectHandler<T0>(host, handler);
        source.AddEffects(new[] { subscription });
        return this;
    }

    public ConnectedEffectBuilder<T0, T1, T2> On(Func<T0, EffectDispatchContext, ValueTask> handler)
    {
        var subscription = new EffectHandler<T0>(host, async (item, context) =>
        {
            // The ValueTask is awaited exactly once.
            ValueTask pending = handler(item, context);
            await pending;
        });
        source.AddEffects(new[] { subscription });
        return this;
    }
}
