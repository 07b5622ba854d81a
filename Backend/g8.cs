/// <summary>
/// 演示模式服务
/// </summary>
internal interface IDemoModeService
{
    /// <summary>
    /// 演示模式配置
    /// </summary>
    DemoModeOptions GetOptions();

    /// <summary>
    /// 演示模式下抛出业务异常
    /// </summary>
    void ThrowIfDemoMode();

    /// <summary>
    /// 是否演示模式
    /// </summary>
    bool IsDemoMode();

    bool eval_b9();

    bool eval_ca();

    bool eval_cb();

    /// <summary>
    /// 程序集是否来自应用之外
    /// </summary>
    bool IsExternalAssembly(string assemblyName);
}
