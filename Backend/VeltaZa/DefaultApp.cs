/*
 * Runs the application lifecycle by tracking a state value and a bag of registered task units,
 * plus a main unit whose cancellation token is exposed as Token. StartAsync only marks the state
 * as running. StopAsync and ShutdownAsync set different states, then share one routine that
 * cancels the main unit, logs to every unit and awaits each unit's stop in turn.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Startup;

namespace VeltaZa;

/// <summary>
/// 应用程序实例类 - 类似于Flutter的runApp函数
/// 提供统一的应用程序启动和生命周期管理
/// </summary>
internal class DefaultApp : IApp
{
    private readonly TaskUnit m_mainUnit;

    /// <summary>
    /// Volatile so that CurrentState, read on other threads, sees the latest transition.
    /// </summary>
    private volatile State m_state;
    public DefaultApp(ApplicationDescription description)
    {
        Description = description;
        m_mainUnit = new TaskUnit(new TaskDescription(description.CreateLogging(), "ApplicationInstance", null));
    }

    public void Append(TaskUnit Unit)
    {
        m_taskList.Add(Unit);
    }

    /// <summary>
    /// A concurrent bag keeps no order and accepts the same unit twice, so units are logged to and
    /// stopped in no fixed order.
    /// </summary>
    readonly ConcurrentBag<TaskUnit> m_taskList = new ConcurrentBag<TaskUnit>();

    public CancellationToken Token => m_mainUnit.Token;

    public State CurrentState => m_state;

    public ApplicationDescription Description { get; }

    public Task StartAsync()
    {
        m_state = State.Running;
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        m_state = State.Stopping;
        await CancelTasksAsync(cancellationToken);
    }

    public async Task ShutdownAsync(CancellationToken cancellationToken)
    {
        m_state = State.ShuttingDown;
        await CancelTasksAsync(cancellationToken);
    }

    /// <summary>
    /// Errors are collected instead of thrown so that every unit is still stopped. A single error
    /// is rethrown as it is, and two or more are wrapped in one AggregateException.
    /// </summary>
    private async Task CancelTasksAsync(CancellationToken cancellationToken)
    {
        // Cancelling first signals Token before any unit is stopped.
        m_mainUnit.Cancel();

        List<Exception> ls = new List<Exception>();

        using (var enumerator = m_taskList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                try
                {
                    current.Info($"发起了应用程序终止请求");
                }
                catch (Exception e) when (!e.IsCriticalException())
                {
                    ls.Add(e);
                }
            }
        }

        foreach (var unit in m_taskList)
        {
            try
            {
                await unit.StopAsync(cancellationToken);
            }
            catch (Exception e) when (!e.IsCriticalException())
            {
                ls.Add(e);
            }
        }

        if (ls.Count == 1)
            throw ls[0];
        else if (ls.Count > 0)
            throw new AggregateException("Error Cancel tasks", ls);
    }
}

internal class FrameworkApplication
{
    public const AppsettingOptionsCode GenericConfig = AppsettingOptionsCode.PostgreSql;
}
