/*
 * Immutable triple that pairs an item with a handler and an integer order, all set once by the
 * constructor.
 */
namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal class QueuedEntry
    {
        public readonly gh_eval_atv Item;
        public readonly gh_eval_awk Handler;
        public readonly int Order;

        public QueuedEntry(gh_eval_atv item, gh_eval_awk handler, int order)
        {
            Item = item;
            Handler = handler;
            Order = order;
        }
    }
}
