/*
 * Ties a failure to a Task. By default it takes the task's Exception as the inner exception and
 * builds a message from the task's status. BuildMessage runs inside the base constructor call,
 * before the Task property is assigned.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Priravio.Threading.Tasks;

[DebuggerDisplay("Task.Id = {Task.Id}, Task.Status = {Task.Status}, Task.Method = {Task.DebuggerDisplayMethodDescription}")]
[Serializable]
internal class TaskException : Exception
{
    public TaskException()
        : base("An Task Error occured")
    {
    }

    public TaskException(string message)
        : base(message)
    {
    }


    public TaskException(string message, Exception inner)
        : base(message, inner)
    {
    }

    /// <summary>
    /// task.Exception becomes the inner exception, so a task that has not faulted gives a null
    /// inner exception.
    /// </summary>
    public TaskException(Task task)
        : base(BuildMessage(task), task.Exception)
    {
        Task = task;
    }

    public TaskException(Task task, string message)
        : base(message, task.Exception)
    {
        Task = task;
    }

    /// <summary>
    /// The caller's inner exception is used here in place of task.Exception.
    /// </summary>
    public TaskException(Task task, string message, Exception inner)
        : base(message, inner)

    {
        Task = task;
    }

    /// <summary>
    /// Only the base Exception data is restored, so Task stays null after deserialization.
    /// </summary>
    protected TaskException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
    {
    }

    public Task Task { get; set; }

    public static string BuildMessage(Task task)
    {
        if (task is null)
            throw new ArgumentNullException(nameof(task));

        // Pending statuses give just " (task.Status:Running)"-style text. RanToCompletion throws.
        // Faulted or Canceled give the error sentence with the status, followed by a comma and
        // task.Exception.Message when an exception exists.
        return task.Status switch
        {
            TaskStatus.Created or TaskStatus.WaitingForActivation or TaskStatus.WaitingToRun or TaskStatus.Running or TaskStatus.WaitingForChildrenToComplete => " (task.Status:" + task.Status + ")",
            TaskStatus.RanToCompletion =>
                throw new ArgumentException("Task are RanToCompletion,no exception to display.", nameof(task)),
            _ when task.Exception is null => "An Error occured when executing task (task.Status:" + task.Status + ")",
            _ => "An Error occured when executing task (task.Status:" + task.Status + ")," + task.Exception.Message
        };
    }
}
