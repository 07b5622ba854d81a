using VeltaZa.Common.Data;

namespace VeltaZa.Backend.FileSystem;
/// <summary>
/// 分页查询文件参数
/// </summary>
public class PagedSearchParam : PagedRequestParam
{
    /// <summary>
    /// 文件标题
    /// </summary>
    public string? Title { get; set; }
    /// <summary>
    /// 文件类型
    /// </summary>
    public string? FileType { get; set; }
    /// <summary>
    /// 是否包含正文
    /// </summary>
    public bool HasContent { get; set; }
    /// <summary>
    /// 消歧
    /// </summary>
    public string? For { get; set; }
}
