/*
 * Consumes notification slots from the Disruptor and forwards each slot's method name and argument
 * array to the hub messenger.
 */
using System.Threading;
using Disruptor;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Common;

internal class BackgroundTaskNotifyEventHandler : IEventHandler<BackgroundTaskNotifyEvent>
{
    private readonly ILogger logger;
    private HubMessenger notifier;

    public BackgroundTaskNotifyEventHandler(HubMessenger notifier, ILogger logger)
    {
        this.notifier = notifier;
        this.logger = logger;
    }

    public void OnEvent(BackgroundTaskNotifyEvent data, long sequence, bool endOfBatch)
    {
        // The send task is not awaited, so OnEvent returns before delivery finishes, and
        // endOfBatch is ignored.
        notifier.SendCoreAsync(data.Method, data.Arguments!, CancellationToken.None);
    }
}
