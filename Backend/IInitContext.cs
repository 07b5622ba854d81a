/// <summary>
/// 按上下文初始化的服务所用的初始化上下文
/// </summary>
internal interface IInitContext
{
}
