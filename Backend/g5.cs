/*
 * Queues background-task notifications through a Disruptor ring buffer, so many threads can
 * publish without waiting for delivery, while one BackgroundTaskNotifyEventHandler built with the
 * HubMessenger consumes them on the default task scheduler. Every Publish overload follows the
 * same claim, fill, publish pattern: take the next sequence, fill the preallocated event in that
 * slot through one of its Set methods, then publish the sequence. The text-only overloads funnel
 * into a StatusItem sent under the name "CommonMessage". The handler consumes events only after b5
 * has started the disruptor.
 */
using Microsoft.Extensions.Logging;
using Disruptor.Dsl;
using Disruptor;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using System;
using Refit;
using Priravio.Startup.Init;
using VeltaZa;
using VeltaZa.Common;

internal class BackgroundTaskNotifier : IInit, IDisposable
{
    private readonly Disruptor<BackgroundTaskNotifyEvent> _disruptor;
    private readonly ILogger<BackgroundTaskNotifier> _logger;

    public BackgroundTaskNotifier(ILogger<BackgroundTaskNotifier> logger, HubMessenger eventPublisher)
    {
        // The ring holds 256 preallocated events, a power of two as the Disruptor requires. Multi
        // producer mode lets concurrent Publish calls claim slots, and the blocking wait strategy
        // parks the consumer when the ring is empty instead of spinning.
        _logger = logger;

        // 使用默认TaskScheduler（兼容所有环境）
        _disruptor = new Disruptor<BackgroundTaskNotifyEvent>(
            () => new BackgroundTaskNotifyEvent(),
            256,
            TaskScheduler.Default,
            ProducerType.Multi,  // 多生产者模式
            new BlockingWaitStrategy()
        );

        // 添加主处理器
        _disruptor.HandleEventsWith(new BackgroundTaskNotifyEventHandler(eventPublisher, logger));
    }

    public void b5(IServiceScopeContext agent)
    {
        // Starts the handler, which only then begins consuming published events.
        _disruptor.Start();
    }

    /// <summary>
    /// 发布消息（简化方式，支持字符串日志）
    /// </summary>
    public void Publish(BackgroundTaskOwner actionMsg, StatusItem logContent, string suid = null)
    {
        var ringBuffer = _disruptor.RingBuffer;
        // Next claims a slot. When all 256 slots still await the handler, it blocks the caller
        // until one frees up.
        long sequence = ringBuffer.Next();

        // The slot's event object is reused on every lap of the ring, so it is filled in place
        // rather than replaced.
        BackgroundTaskNotifyEvent log = ringBuffer[sequence];
        log.SetAlive(actionMsg.GetName(), in logContent, suid);

        // Publishing the sequence is what makes the filled event visible to the handler.
        ringBuffer.Publish(sequence);
    }

    /// <summary>
    /// 发布消息（简化方式，支持字符串日志）
    /// </summary>
    public void Publish(string logContent)
    {
        // Example: Publish("done") builds a CommonMessage-level StatusItem with text "done", which
        // Publish(in StatusItem) then sends under the name "CommonMessage".
        Publish(TaskMessageLevel.CommonMessage, logContent);
    }

    /// <summary>
    /// 发布消息（简化方式，支持字符串日志）
    /// </summary>
    public void Publish(TaskMessageLevel module, string logContent)
    {
        // The level goes by ref because the StatusItem constructor takes it so. The other fields
        // are left null or false.
        var content = new StatusItem(ref module, logContent, null, null, false);
        Publish(in content);
    }

    /// <summary>
    /// 发布消息（简化方式，支持字符串日志）
    /// </summary>
    public void Publish(in StatusItem logContent)
    {
        var ringBuffer = _disruptor.RingBuffer;
        long sequence = ringBuffer.Next();

        BackgroundTaskNotifyEvent log = ringBuffer[sequence];
        log.Set("CommonMessage", in logContent);

        ringBuffer.Publish(sequence);
    }

    public void Publish(string processName, in StatusItem logContent)
    {
        var ringBuffer = _disruptor.RingBuffer;
        long sequence = ringBuffer.Next();

        BackgroundTaskNotifyEvent log = ringBuffer[sequence];
        log.Set(processName, in logContent);

        ringBuffer.Publish(sequence);
    }

    public void Publish(string processName, in TaskMessageLevel module, string login = null, string postData = null, object result = null)
    {
        var ringBuffer = _disruptor.RingBuffer;
        long sequence = ringBuffer.Next();

        BackgroundTaskNotifyEvent log = ringBuffer[sequence];
        log.Set(processName, in module, login, postData, result);

        ringBuffer.Publish(sequence);
    }

    public void Publish(string processName, BackgroundTaskLogMessage curUser)
    {
        var ringBuffer = _disruptor.RingBuffer;
        long sequence = ringBuffer.Next();

        BackgroundTaskNotifyEvent log = ringBuffer[sequence];
        log.Set(processName, curUser);

        ringBuffer.Publish(sequence);
    }

    public void Publish(string processName, object result)
    {
        var ringBuffer = _disruptor.RingBuffer;
        long sequence = ringBuffer.Next();

        BackgroundTaskNotifyEvent log = ringBuffer[sequence];
        log.Set(processName, result);

        ringBuffer.Publish(sequence);
    }

    public void Dispose()
    {
    }
}
