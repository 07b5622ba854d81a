/// <summary>
/// 告诉 web-app 的后端信息：端口、地址与运行环境
/// </summary>
internal sealed class WebAppBackendInfo<TPort, TUrls, TRuntimeEnvironment>(TPort port, TUrls urls, TRuntimeEnvironment runtimeEnvironment)
{
    public TPort Port { get; } = port;

    public TUrls Urls { get; } = urls;

    public TRuntimeEnvironment RuntimeEnvironment { get; } = runtimeEnvironment;
}
