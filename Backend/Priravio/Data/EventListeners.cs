/*
 * Adds one to the session interceptor's NumChanges for each NHibernate save-or-update or delete
 * event, through both the synchronous and the asynchronous listener methods. This works only when
 * that interceptor implements IAuditLogInterceptor.
 */
using System.Collections.Concurrent;
using NHibernate;
using NHibernate.Event;
using NHibernate.Persister.Entity;

namespace Priravio.Data;

internal sealed class AuditLogListener : ISaveOrUpdateEventListener, IDeleteEventListener
{
	void ISaveOrUpdateEventListener.OnSaveOrUpdate(SaveOrUpdateEvent @event)
	{
		IncrementChanges(@event);
	}

	void IDeleteEventListener.OnDelete(DeleteEvent @event, ISet<object>? transientEntities)
	{
		IncrementChanges(@event);
	}

	private static void IncrementChanges(AbstractEvent @event)
	{
		// Events from sessions whose interceptor is not an IAuditLogInterceptor leave no count.
		if (@event.Session.Interceptor is not IAuditLogInterceptor sessionInterceptor)
			return;
		sessionInterceptor.NumChanges++;
	}

	void IDeleteEventListener.OnDelete(DeleteEvent @event)
	{
		IncrementChanges(@event);
	}

	public Task OnDeleteAsync(DeleteEvent @event, CancellationToken cancellationToken)
	{
		// The work is synchronous; the completed task only meets the async contract.
		IncrementChanges(@event);
		return Task.CompletedTask;
	}

	public Task OnDeleteAsync(DeleteEvent @event, ISet<object>? transientEntities, CancellationToken cancellationToken)
	{
		IncrementChanges(@event);
		return Task.CompletedTask;
	}

	public Task OnSaveOrUpdateAsync(SaveOrUpdateEvent @event, CancellationToken cancellationToken)
	{
		IncrementChanges(@event);
		return Task.CompletedTask;
	}
}
