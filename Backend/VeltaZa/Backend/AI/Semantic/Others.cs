using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// 索引名称助理
/// </summary>
internal class IndexNameHelper
{
    /// <summary>
    /// 标记处理中
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public static string GetProgressingMark(string itemType) => itemType + "-";

    /// <summary>
    /// 格式化
    /// </summary>
    /// <param name="item"></param>
    /// <param name="chunkIndex"></param>
    /// <returns></returns>
    public static string GetName(IItem item, int chunkIndex) => $"{item.Id}-{chunkIndex}";
}
