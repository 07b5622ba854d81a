using Disruptor;
using Disruptor.Dsl;
using Microsoft.Extensions.Logging;
using Priravio.CoApp.BackgroundTask;
using Priravio.Event;
using VeltaZa.CoApp.BackgroundTask;
using VeltaZa.Server.BackgroundTask;

namespace Priravio.CoApp;

/// <summary>
/// Hands the messages of background tasks, in order, to the app service's handler (log and "BackgroundTaskNotifyAlive"
/// to the clients) over a Disruptor ring.
/// </summary>
internal class BackgroundTaskExecuteItemHandler : IDisposable
{
    private readonly Disruptor<BackgroundTaskAppServiceExecuteItemEvent> _disruptor;
    private readonly RingBuffer<BackgroundTaskAppServiceExecuteItemEvent> _ringBuffer;

    public BackgroundTaskExecuteItemHandler(IEventBus eventBus, ILogger<BackgroundTaskExecuteItemHandler> logger) {
        _disruptor = new Disruptor<BackgroundTaskAppServiceExecuteItemEvent>(
            () => new BackgroundTaskAppServiceExecuteItemEvent(),
            256,
            TaskScheduler.Default,
            ProducerType.Multi,
            new BlockingWaitStrategy());
        _disruptor.HandleEventsWith(new BackgroundTaskAppServiceExecuteItemHandler(eventBus, logger));
        _ringBuffer = _disruptor.Start();
    }

    public void Handle(BackgroundTaskItem taskItem, in BackgroundTaskMessage message, object? state) {
        long sequence = _ringBuffer.Next();
        try {
            var data = _ringBuffer[sequence];
            data.TaskMessage = message;
            data.Update(taskItem, message);
        } finally {
            _ringBuffer.Publish(sequence);
        }
    }

    public void Dispose() {
        _disruptor.Shutdown();
    }
}
