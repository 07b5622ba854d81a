/// <summary>
/// 演示模式服务
/// </summary>
internal interface IDemoModeService
{
    /// <summary>
    /// 演示模式配置
    /// </summary>
    DemoModeOptions eval_b6();

    /// <summary>
    /// 演示模式下抛出业务异常
    /// </summary>
    void eval_b7();

    /// <summary>
    /// 是否演示模式
    /// </summary>
    bool eval_b8();

    bool eval_b9();

    bool eval_ca();

    bool eval_cb();

    /// <summary>
    /// 程序集是否来自应用之外
    /// </summary>
    bool eval_cc(string assemblyName);
}
