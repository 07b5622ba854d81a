namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 异步操作基类
/// </summary>
internal abstract class AsyncOperation
{
}
