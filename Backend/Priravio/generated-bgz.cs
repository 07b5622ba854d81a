using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ActionContext = global::EffectDispatchContext;

namespace Priravio;

internal class EffectHandler<TState>(ActionType actionType, Action<TState, ActionContext> handler) : ActionHandlerBase where TState : class, new()
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ActionType _actionType = actionType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Action<TState, ActionContext> _handler = handler;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<TState, ActionContext, ValueTask>? _asyncHandler;

	public EffectHandler(ActionType actionType, Func<TState, ActionContext, ValueTask> asyncHandler) : this(actionType, (Action<TState, ActionContext>)null!)
	{
		this._asyncHandler = asyncHandler;
	}

	public ActionType ActionType => this._actionType;

	public Action<TState, ActionContext> Handler => this._handler;

	public Func<TState, ActionContext, ValueTask>? AsyncHandler => this._asyncHandler;
}
