/*
 * Contract for publishing a SubscriptionChangedEvent asynchronously.
 */
using System.Threading.Tasks;

namespace VeltaZa.Licensing;

interface ISubscriptionNotifier
{
	Task NotifyAsync(SubscriptionChangedEvent changedEvent);
}
