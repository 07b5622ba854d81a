namespace VeltaZa.Backend.FileSystem;
/// <summary>
/// 文件冲突的处理方式
/// </summary>
public enum UpdateOverwrite
{
    /// <summary>
    /// 跳过更新
    /// </summary>
    Skip = 0,
    /// <summary>
    /// 直接覆盖
    /// </summary>
    Overwrite = 1,
    /// <summary>
    /// 启用换名更新
    /// <remarks>
    /// <list type="number">
    /// <item>
    /// <c>@1.doc</c> - <c>@1 (1).doc</c>
    /// </item>
    /// <item>
    /// <c>@1 (1).doc</c> - <c>@1 (2).doc</c>
    /// </item>
    /// <item>
    /// <c>@1 (2).doc</c> - <c>@1 (3).doc</c>
    /// </item>
    /// <item>
    /// <c>@1 (3).doc</c> - <c>@1 (4).doc</c>
    /// </item>
    /// </list>
    /// </remarks>
    /// </summary>
    Rename = 2,
}
