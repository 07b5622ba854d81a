/// <summary>
/// 启动时自检的服务（启动检查的运行者）：其结果与消息由实现者保存
/// </summary>
internal interface IStartupCheckService
{
}
