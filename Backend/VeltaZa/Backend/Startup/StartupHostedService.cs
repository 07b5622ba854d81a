/*
 * Runs application startup as a hosted background service, then starts every background task that
 * the registered entry sources produce. StartAsync waits for any pending startup tasks, then runs
 * the startup manager in a service scope created when the service is constructed. It stores the
 * resulting task so ExecuteAsync can await it before starting background work. Background tasks
 * are handed to a shared runner and awaited together. Faulted runs are gathered into one
 * AggregateException that is logged and rethrown. The scope is kept for the service's lifetime and
 * released in Dispose.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using DrasaTec.Backend.Application.Host;
using Priravio.Internal;
using VeltaZa.Core;

namespace VeltaZa.Backend.Startup;

class StartupHostedService(
    IServiceScopeFactory serviceScopeFactory,
    ILogger<StartupHostedService> logger,
    AppLifetimeManager appManager)
    : BackgroundService
{
    /// <summary>
    /// Completed at the end of RunBackgroundTasksAsync: canceled, faulted or with a null result,
    /// matching how the background run ended.
    /// </summary>
    readonly TaskCompletionSource<object> _startupTaskCompletionSource =
        new TaskCompletionSource<object>();
    /// <summary>
    /// Assigned in StartAsync before base.StartAsync launches ExecuteAsync, which awaits it with a
    /// null-forgiving operator.
    /// </summary>
    Task<TaskErrorAuditLog>? _initializeTask;
    ApplicationStartupContext _startupContext = ApplicationStartupContext.Instance;

    /// <summary>
    /// One scope serves both initialization and the background tasks, so services resolved from it
    /// live until Dispose.
    /// </summary>
    readonly IServiceScope _serviceScope = serviceScopeFactory.CreateScope();

    /// <summary>
    /// Static, so it is shared by every instance; while it is true, ExecuteAsync skips running the
    /// background tasks.
    /// </summary>
    public static bool BackgroundTasksStarted
    {
        get;
        set;
    }

    public override async Task StartAsync(
        CancellationToken cancellationToken)
    {
        // The same registration is repeated in StopAsync and ExecuteAsync, so the manager receives
        // each token the host passes in.
        appManager.RegisterStoppingToken(cancellationToken);

        // 获取尚未完成的前置任务
        var pendingTasks = _startupContext.GetPendingTasks();
        // Startup is deferred only when pending tasks exist; a null or empty result runs
        // initialization inline.
        if (pendingTasks != null && pendingTasks.Count > 0)
        {
            // 等待前置任务完成后再执行初始化
            _initializeTask = Task.Run(async () =>
            {
                await Task.WhenAll(_startupContext.GetPendingTasks());

                // The outer await yields the startup task itself, and the next line awaits it. The
                // Task.Run result therefore completes only once startup has finished.
                var initializeTask = await InitializeAsync(cancellationToken);

                return await initializeTask;
            }, cancellationToken);
        }
        else
        {
            // Awaiting here only unwraps the outer task, so StartAsync returns without waiting for
            // startup to finish.
            _initializeTask = await InitializeAsync(cancellationToken);
        }

        gh_eval_wr.a(_startupContext.StartupResult, _initializeTask);

        // Called last, so _initializeTask is already set when the base class starts ExecuteAsync.
        await base.StartAsync(cancellationToken);
    }

    /// <summary>
    /// Does the setup synchronously and returns the startup manager's task unawaited. The caller
    /// chooses whether to block on it.
    /// </summary>
    async Task<Task<TaskErrorAuditLog>> InitializeAsync(
        CancellationToken cancellationToken)
    {
        // An already-canceled token stops the run before the scope or framework is touched.
        cancellationToken.ThrowIfCancellationRequested();

        var startupContext = ApplicationStartupContext.Instance;

        try
        {
            var serviceScope = _serviceScope;
            var scopeContext = ServiceScopeContextExtensions.GetServiceScopeContext(_serviceScope);

            // 监听框架启动
            await appManager.InitAsync(scopeContext);

            /* 从IoC容器中获取前后端初始化实例 */
            var initializeManager =
                (StartupInitializeManager)serviceScope.ServiceProvider.GetRequiredService<IStartupInitializeManager>();

            // The owner is registered with the background services before startup begins, under a
            // fixed id.
            var context = new BackgroundTaskOwner(
                TaskIdFactory.Create("StartupInitializeManager",
                    TaskName.FromShortName("StartupInitializeManager")));
            appManager.GetBackgroundServices().Register(context);

            return initializeManager.StartupAsync(context, scopeContext);
        }
        catch (Exception ex)
        {
            // Only failures up to the return are caught here; errors inside the returned startup
            // task do not reach this block.
            gh_eval_wr.TrySetException<TaskErrorAuditLog>(startupContext.StartupResult, ex);
            throw;
        }
    }

    public override Task StopAsync(CancellationToken cancellationToken)
    {
        appManager.RegisterStoppingToken(cancellationToken);

        return base.StopAsync(cancellationToken);
    }

    /// <summary>
    /// The scope was created in the field initializer, so it must be released here before the base
    /// class disposes.
    /// </summary>
    public override void Dispose()
    {
        // 释放IServiceScopeFactory实例化创建的容器范围
        _serviceScope.Dispose();

        base.Dispose();
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        appManager.RegisterStoppingToken(stoppingToken);

        try
        {
            // 等待初始化任务执行结束
            await _initializeTask!;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error initialize application {Message}",
                ex.Message);
            throw;
        }

        var options = appManager.GetBackgroundServices();
        // The token combines the host's stopping token with the background services' own stopping
        // token.
        var backgroundCancellationToken =
            gh_eval_wr.CreateLinkedTokenSource(stoppingToken, options.GetStoppingToken()).Token;

        if (!BackgroundTasksStarted)
            await Task.Run(() => RunBackgroundTasksAsync(backgroundCancellationToken),
                backgroundCancellationToken);
    }

    /// <summary>
    /// Collects each task together with its running execution, so failures can be traced back to
    /// task ids afterwards.
    /// </summary>
    async Task RunBackgroundTasksAsync(CancellationToken cancellationToken)
    {
        var backgroundTaskInfos = new List<RunningBackgroundTask>();

        var scopeContext = ServiceScopeContextExtensions.GetServiceScopeContext(_serviceScope);
        // 获取所有的后台任务工厂
        var postProcessTaskFactories =
            ServiceScopeContextExtensions.GetServices<IEntrySource>(
                scopeContext);
        var postProcessTasks = postProcessTaskFactories != null
            ? postProcessTaskFactories.ToArray()
            : null;
        // With no entry sources, the method returns without completing
        // _startupTaskCompletionSource.
        if (postProcessTasks == null)
            return;

        var executor = ServiceScopeContextExtensions.GetRequiredService<TaskRunner>(scopeContext);

        try
        {
            foreach (var postProcessTaskFactory in postProcessTasks)
            {
                // 检查是否取消
                cancellationToken.ThrowIfCancellationRequested();

                // For example, an entry source of type Foo gets the owner id "Foo.StartProcess".
                var samplingTaskId =
                    $"{postProcessTaskFactory.GetType().Name}" +
                    $".StartProcess";

                // 异步开启任务
                var executorChannel =
                    postProcessTaskFactory.GetTasksAsync(
                        scopeContext,
                        new BackgroundTaskOwner(TaskIdFactory.Create(
                            samplingTaskId),
                            cancellationToken));

                // Each yielded task starts right away on the runner. Enumeration does not wait for
                // earlier tasks to finish.
                await foreach (var executorTask in executorChannel
                                   .WithCancellation(cancellationToken))
                {
                    // 检查是否取消
                    cancellationToken.ThrowIfCancellationRequested();
                    /* 执行器 */
                    var task =
                        executor.RunAsync(
                            executorTask,
                            executorTask.GetResultType());
                    backgroundTaskInfos.Add(
                        new RunningBackgroundTask
                        {
                            Operation = executorTask,
                            Execution = task
                        });
                }
            }

            // Cancellation here only logs the collected ids; the executions are not awaited.
            if (cancellationToken.IsCancellationRequested)
            {
                logger.LogInformation("取消全部任务：{TaskIdString}",
                    JoinTaskIds(backgroundTaskInfos));
                return;
            }

            try
            {
                // The runner's own wait runs only if every collected execution succeeded, because
                // a failure jumps to the catch first.
                await Task.WhenAll(backgroundTaskInfos.Select(x => x.Execution));
                await executor.WaitForRunningTasksAsync();
            }
            catch (Exception)
            {
                /* 获取执行异常的任务信息 */
                var executorTaskInfoTaskWrappers =
                    backgroundTaskInfos.Where(x => x.Execution.Exception != null)
                        .Select(x =>
                            new
                            {
                                Task = x.Execution,
                                /* 后台任务 */
                                BackgroundTask = x.Operation,
                                Exception = x.Execution.Exception,
                                /* 基本异常 */
                                BaseException =
                                    ExceptionUtil.GetTrueException(x.Execution.Exception!)
                            })
                        .ToArray();

                if (executorTaskInfoTaskWrappers.Any())
                {
                    // One failure produces a single-inner AggregateException. Otherwise the ids
                    // are joined, so failures in tasks A and B give the message text "A,B".
                    if (executorTaskInfoTaskWrappers.Length == 1)
                    {
                        /* 获取第一个异常任务 */
                        var firstExecutorTaskInfoTaskWrapper =
                            executorTaskInfoTaskWrappers.First();
                        var aggregateException = new AggregateException(
                            $"运行后台任务 {
                                firstExecutorTaskInfoTaskWrapper // 第一个异常任务
                                    .BackgroundTask // 后台任务信息
                                    .GetTaskDescriptor()
                                    .TaskId
                            } 时发生异常",
                            firstExecutorTaskInfoTaskWrapper // 第一个异常任务
                                .BaseException // 基本异常
                        );
                        // 记录日志
                        ExceptionLogHelper.LogException(logger, aggregateException, null);
                        // 抛出异常
                        throw aggregateException;
                    }
                    else
                    {
                        var aggregateException = new AggregateException(
                            // 后台任务 ID
                            $"运行后台任务 {
                                string.Join(
                                    ",",
                                    executorTaskInfoTaskWrappers.Select(c =>
                                        c.BackgroundTask.GetTaskDescriptor().TaskId)
                                )
                            } 时发生异常",
                            // 基本异常
                            executorTaskInfoTaskWrappers.Select(c =>
                                c.BaseException)
                        );

                        // 记录日志
                        ExceptionLogHelper.LogException(logger, aggregateException, null);
                        // 抛出异常
                        throw aggregateException;
                    }
                }
            }

            logger.LogDebug("全部任务已停止：{TaskIdString}",
                JoinTaskIds(backgroundTaskInfos));
        }
        catch (Exception ex)
            when (ExceptionCancellationEx.IsCanceled(ex))
        {
            _startupTaskCompletionSource
                .SetCanceled(
                    cancellationToken);
            throw;
        }
        catch (Exception ex)
        {
            _startupTaskCompletionSource
                .SetException(ex);
            throw;
        }

        // Reached only when the loop finished without cancellation and no faulted execution was
        // rethrown.
        _startupTaskCompletionSource
            .SetResult(null!);
        logger.LogInformation(
            "Application background service stopped...");
    }

    /// <summary>
    /// Lists ids in the order the tasks were started, for example "A,B,C" for three tasks.
    /// </summary>
    static string JoinTaskIds(List<RunningBackgroundTask> backgroundTaskInfos)
    {
        return string.Join(",",
            backgroundTaskInfos.Select(c => c.Operation.GetTaskDescriptor().TaskId));
    }
}
