/// <summary>
/// 为对象创建诊断跟踪
/// </summary>
internal interface IDiagnosticsProvider
{
    IDiagnostics CreateDiagnostics<T>(T value);

    IDiagnostics CreateDiagnostics<T>(T value, string? name);
}
