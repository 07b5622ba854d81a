using System;

internal static class ExceptionIdHelper
{
  private static readonly System.Globalization.CultureInfo culture;

  static ExceptionIdHelper()
  {
    culture = System.Globalization.CultureInfo.InvariantCulture;
  }

  /// <summary>
  /// 生成新的唯一异常标识符。
  /// </summary>
  /// <returns>一个新的 GUID 字符串，使用默认格式（带连字符）。</returns>
  /// <remarks>
  /// <para>该方法用于为每个异常对象分配唯一的异常 ID，便于日志记录和问题追踪。</para>
  /// <para>GUID 使用 NewGuid() 方法生成。</para>
  /// </remarks>
  public static string NewExceptionId()
  {
    // Format "D" gives 32 lowercase hex digits in 8-4-4-4-12 groups, 36 characters long.
    return Guid.NewGuid().ToString();
  }
}
