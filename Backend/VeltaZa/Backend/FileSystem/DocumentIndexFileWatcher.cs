/*
 * Keeps one event channel per watched path id, creating it on first request and reusing it after.
 * Channel items become documents in an index batch, and single watch requests are wrapped in one
 * shared, reused list. Dispose releases every cached channel and then buc.
 */
using System;
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem
{
    internal partial class DocumentIndexFileWatcher : IDisposable
    {
        private EventChannel<FileChangeEvent, ChannelContext> GetOrCreateChannel(WatchedPath watchedPath)
        {
            // A second request for the same id returns the cached channel instead of creating
            // another.
            if (bue.TryGetValue(watchedPath.Id, out var channel))
                return channel;

            channel = EventChannel<FileChangeEvent, ChannelContext>.Create(ChannelOptionsFactory.Create(watchedPath), bud, null, null);
            bue[watchedPath.Id] = channel;
            return channel;
        }

        private static void AddItems(IndexBatch batch, IReadOnlyList<ChannelItem<FileChangeEvent, ChannelContext>> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Documents are added in item order; an empty list adds nothing.
                batch.Add(items[i].Payload.ToDocument());
            }
        }

        private IList<WatchRequest> AsList(RequestBatch<WatchRequest> batch)
        {
            if (batch.Items != null)
                return batch.Items;

            // Clearing first drops requests left from an earlier call; the returned list is
            // overwritten by the next AsList call, so callers must finish with it first.
            bui.Clear();
            bui.Add(batch.Single);
            return bui;
        }

        private IList<WatchRequest> AsList(WatchRequest request)
        {
            bui.Clear();
            bui.Add(request);
            return bui;
        }

        private static void Complete(IndexBatch batch)
        {
            batch.Complete();
        }

        private static MessageSubscription<TMessage> CreateSubscription<TMessage>(ChannelDescriptor descriptor, Func<MessageEnvelope, TMessage> map)
            where TMessage : IChannelMessage
        {
            return new MessageSubscription<TMessage>(descriptor.Name, ChannelFactory.CreateQueue(descriptor), map);
        }

        public void Dispose()
        {
            // Each cached channel is disposed before the cache is cleared.
            foreach (var channel in bue.Values) {
                channel.Dispose();
            }

            bue.Clear();
            buc.Dispose();
        }
    }
}
