using NHibernate;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// 修改状态
/// </summary>
class ModifierFlags
{
  /// <summary>
  /// 已计算
  /// </summary>
  public const int None = 0;
  /// <summary>
  /// 内部修改
  /// </summary>
  public const int InnerChange = 1;

  /// <summary>
  /// 外部修改
  /// </summary>
  public const int OuterChange = 2;

  /// <summary>
  /// 已修改
  /// </summary>
  public const int Modified = 4;
  /// <summary>
  /// 全部
  /// </summary>
  public const int All = InnerChange | OuterChange | Modified;
}
