/// <summary>
/// 为对象创建诊断跟踪
/// </summary>
internal interface IDiagnosticsProvider
{
    IDiagnostics eval_om<T>(T value);

    IDiagnostics eval_on<T>(T value, string? name);
}
