/*
 * Counts NHibernate save-or-update and delete events by bumping a counter kept on the session's
 * interceptor. Every listener overload, sync or async, funnels into IncrementCounter, which adds
 * one only when the session's interceptor is a HibernateInterceptor. The async overloads do the
 * same work synchronously and hand back a finished task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Event;
using NHibernate.Type;
using Priravio.Core.DynamicProxy;
using Priravio.Data.Entities;
using Priravio.Data.EntityProxies;

namespace Priravio.Data.Internal
{
    sealed class SaveOrUpdateEventListener : ISaveOrUpdateEventListener, IDeleteEventListener
    {
        void ISaveOrUpdateEventListener.OnSaveOrUpdate(SaveOrUpdateEvent @event)
        {
            IncrementCounter(@event);
        }


        /// <summary>
        /// The transient-entity set is ignored, so each call counts exactly once.
        /// </summary>
        void IDeleteEventListener.OnDelete(DeleteEvent @event, ISet<object> transientEntities)
        {
            IncrementCounter(@event);
        }

        static void IncrementCounter(AbstractEvent @event)
        {
            var sessionImplementor = @event.Session;
            // The as-cast yields null for any other interceptor type, and such sessions are
            // skipped silently.
            var hibernateInterceptor = sessionImplementor.Interceptor as HibernateInterceptor;
            if (hibernateInterceptor != null)
            {
                // For example, a counter of 4 becomes 5 after this delete or save.
                int i = hibernateInterceptor.GetCounter();
                hibernateInterceptor.SetCounter(i + 1);
            }
        }

        void IDeleteEventListener.OnDelete(DeleteEvent @event)
        {
            IncrementCounter(@event);
        }

        public Task OnDeleteAsync(DeleteEvent @event, CancellationToken cancellationToken)
        {
            IncrementCounter(@event);
            // Nothing awaits here, so an already completed task is returned.
            return Task.CompletedTask;
        }

        public Task OnDeleteAsync(DeleteEvent @event, ISet<object> transientEntities, CancellationToken cancellationToken)
        {
            IncrementCounter(@event);
            return Task.CompletedTask;
        }

        public Task OnSaveOrUpdateAsync(SaveOrUpdateEvent @event, CancellationToken cancellationToken)
        {
            IncrementCounter(@event);

            return Task.CompletedTask;
        }
    }
}
