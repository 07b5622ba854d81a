using System.Collections.Generic;
using Priravio.Diagnostics.Trace;

/// <summary>
/// 诊断跟踪：服务名、子跟踪以及错误、警告和消息记录
/// </summary>
internal interface IDiagnostics
{
    string eval_oo();

    IList<IDiagnostics> eval_ov();

    TraceCollection eval_or();

    TraceCollection eval_oq();

    TraceCollection eval_op();
}
