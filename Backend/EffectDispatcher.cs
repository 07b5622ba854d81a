/*
 * Dispatches an effect's follow-up actions into a target store and names the origin and target
 * stores in any failure. The EffectResult overload wraps each action in an envelope and sends it
 * through the envelope overload.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Priravio;
using Priravio.Redux;

internal class EffectDispatcher
{
	public static async Task<TResult> DispatchEffectAction<TOrigin, TResult>(IStore<TOrigin> origin, IAsyncStore<TResult> target, IDispatcher context, ActionType actionType, ActionEnvelope action) where TOrigin: class, new() where TResult: class, new()
    {
        TResult result;

        // An effect may not dispatch its parent action type again; this is refused before
        // evaluation.
        bool c = action.Metadata == actionType;
        if (c)
        {
	        throw new InvalidOperationException($"[{target.GetName()}] Effect should not dispatch parent Action type '{actionType.Type}' again");
        }
        try
        {
	        // A default token can never be cancelled, so this evaluation runs to completion.
	        result = await target.eval_p4(action.Payload, context, default(CancellationToken));
        }
        catch (Exception exception)
        {
	        // If origin and target are the same store, the plain message is used; otherwise the
	        // cross-store message is used.
	        if (ReferenceEquals(origin, target))
	        {
		        throw new ActionDispatchException(action, $"DispatchEffectAction from origin [{target.GetName()}]@'{actionType.Type}' to '{action.Metadata.Type}' error: {exception.Message}", exception);
	        }

	        throw new ActionDispatchException(action, $"Cross dispatchEffectAction from origin [{origin.GetName()}]@'{actionType.Type}' cross to [{target.GetName()}]@'{action.Metadata.Type}' error: {exception.Message}", exception);
        }

        return result;
    }
	public static async Task<TResult> DispatchEffectAction<TOrigin, TResult>(IStore<TOrigin> origin, IAsyncStore<TResult> target, IDispatcher context, ActionType actionType, EffectResult achieved) where TOrigin: class, new() where TResult: class, new()
	{
		if (achieved == null)
		{
			throw new ArgumentNullException("effectResult", $"Invalid EffectResult for {origin.GetName()}@{actionType.Name} -> {target.GetName()}, EffectResult is null");
		}

		// A single Action takes precedence: when it is set, Actions is ignored.
		if (achieved.Action != null)
		{
			object? nextAction = achieved.Action;
			return await DispatchEffectAction<TOrigin, TResult>(origin, target, context, actionType, new ActionEnvelope(nextAction));
		}

		if (achieved.Actions != null)
		{
			object[]? array = achieved.Actions;
			int i = 0;
			// Actions run in array order, each awaited; their results are dropped and a throw
			// skips the rest.
			while (i < array.Length)
			{
				object? nextAction = array[i];
				await DispatchEffectAction<TOrigin, TResult>(origin, target, context, actionType, new ActionEnvelope(nextAction));
				i++;
			}
		}

		// Returns the target's current state, including when neither Action nor Actions is set.
		return target.GetState();
	}
}
