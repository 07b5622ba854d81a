using System.Threading;
using Disruptor;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Common;

internal class BackgroundTaskNotifyEventHandler : IEventHandler<BackgroundTaskNotifyEvent>
{
    private readonly ILogger logger;
    private gh_eval_nd notifier;

    public BackgroundTaskNotifyEventHandler(gh_eval_nd notifier, ILogger logger)
    {
        this.notifier = notifier;
        this.logger = logger;
    }

    public void OnEvent(BackgroundTaskNotifyEvent data, long sequence, bool endOfBatch)
    {
        notifier.SendCoreAsync(data.Method, data.Arguments!, CancellationToken.None);
    }
}
