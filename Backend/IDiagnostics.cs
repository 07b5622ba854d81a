using System.Collections.Generic;
using Priravio.Diagnostics.Trace;

/// <summary>
/// 诊断跟踪：服务名、子跟踪以及错误、警告和消息记录
/// </summary>
internal interface IDiagnostics
{
    string GetServiceName();

    IList<IDiagnostics> GetChildren();

    TraceCollection GetErrorTraces();

    TraceCollection GetWarningTraces();

    TraceCollection GetMessageTraces();
}
