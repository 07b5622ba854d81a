using System;
using System.Threading.Tasks;
using VeltaZa.Core;

/// <summary>
/// 可执行的后台任务：结果类型、前置任务、任务标识和执行入口
/// </summary>
internal interface ITaskOperation
{
    Type GetResultType();

    TaskIdentifier[] GetDependencies();

    TaskIdentifier GetTaskDescriptor();

    Task ExecuteAsync(TaskContext context);
}
