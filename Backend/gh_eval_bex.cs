/*
 * Runs one scheduled task inside its own service scope. It first waits for any of its dependencies
 * that are still running, then builds a context from the scoped services and starts the task. It
 * raises TaskFinished with the outcome and always releases the task afterwards.
 */
using Microsoft.Extensions.DependencyInjection;

internal partial class TaskRunner {
    private async System.Threading.Tasks.Task<TResult> ExecuteAsync<TResult>(ScheduledTask<TResult> task) {
        // The scope, scoped provider and tracker are disposed in reverse order when the method
        // exits, including on failure.
        using (var scope = Services.CreateScope())
        using (var services = ScopedServiceProvider.Create(scope))
        using (var tracker = task.Tracker) {
            try {
                TaskKey[] dependencies = task.Dependencies;
                if (dependencies != null && dependencies.Length > 0) {
                    for (int i = 0; i < dependencies.Length; i++) {
                        // This skips a self-dependency, since awaiting the task's own entry before
                        // it starts would never finish.
                        if (dependencies[i].TaskId == task.Key.TaskId) {
                            continue;
                        }
                        // Dependencies that are not currently running are not waited for.
                        if (!TryGetRunning(dependencies[i].TaskId, out RunningEntry entry)) {
                            continue;
                        }
                        // A faulted dependency throws here, so this task never starts and the
                        // catch reports the error.
                        await entry.Completion;
                    }
                }
                TaskContext context = new TaskContext(services, TaskLoggers.Create<TaskRunner>(services, this), task.Tracker);
                TResult result = await task.Start(context);
                TaskFinished?.Invoke(this, new TaskFinishedEventArgs(task, null, null));
                tracker.MarkCompleted();
                return result;
            } catch (System.Exception ex) {
                TaskFinished?.Invoke(this, new TaskFinishedEventArgs(task, null, ex));
                // The exception is rethrown after the event is raised, and finally still releases
                // the task.
                throw;
            } finally {
                Release(task);
            }
        }
    }
}
