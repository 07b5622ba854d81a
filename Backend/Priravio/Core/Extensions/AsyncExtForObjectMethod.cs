using System.Threading.Tasks;

namespace Priravio.Core.Extensions;

/// <summary>
///     异步方法获取 对象方法 的扩展工具包
/// </summary>
internal class AsyncExtForObjectMethod<T> where T : class
{
    /// <summary>
    ///     异步任务
    /// </summary>
    private readonly Task<T> m_task;

    /// <summary>
    ///     已获取的结果
    /// </summary>
    private T m_result;

    /// <summary>
    ///     初始化 <see cref="AsyncExtForObjectMethod{T}" /> 类的实例。
    /// </summary>
    /// <param name="task">异步任务</param>
    public AsyncExtForObjectMethod(Task<T> task)
    {
        m_task = task;
    }

    /// <summary>
    ///     获取结果，任务未完成时返回 null
    /// </summary>
    public T GetAsyncResult()
    {
        // A null result is never cached, so a task that finished with null is read again on each
        // call.
        if (m_result != null) return m_result;

        // Null means either still pending or a completed null result. A faulted task counts as
        // completed, and Result then throws AggregateException.
        if (!m_task.IsCompleted) return null;

        return m_result = m_task.Result;
    }

    /// <summary>
    ///     阻塞获取结果
    /// </summary>
    public T GetAwaitResult()
    {
        if (m_result != null) return m_result;

        // Blocks the calling thread, and rethrows the task's own exception unwrapped.
        return m_result = m_task.GetAwaiter().GetResult();
    }

    /// <summary>
    ///     获取结果
    /// </summary>
    public async ValueTask<T> Eval()
    {
        if (m_result != null) return m_result;

        return m_result = await m_task;
    }
}
