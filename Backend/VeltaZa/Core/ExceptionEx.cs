/*
 * Keeps a retry flag in an exception's Data dictionary under a fixed key; SetCanRetry writes it
 * and GetCanRetry reads it back.
 */
namespace VeltaZa.Core;

internal static class ExceptionEx
{
    private const string CanRetryKey = "__CanRetry";

    #region 异常是否可重试标记

    /// <summary>
    /// 获取异常是否可重试
    /// </summary>
    public static ToggleFlag GetCanRetry(this Exception ex)
    {
        if (ex.Data.Contains(CanRetryKey))
        {
            return (ToggleFlag)ex.Data[CanRetryKey];
        }
        // Null means the flag was never set, which differs from a flag set to disabled.
        return null;
    }

    /// <summary>
    /// 设置异常是否可重试标记
    /// </summary>
    public static T SetCanRetry<T>(this T ex, bool canRetry) where T : Exception
    {
        var canRetryFlag = new ToggleFlag();
        canRetryFlag.SetEnabled(canRetry);
        ex.Data[CanRetryKey] = canRetryFlag;
        return ex;
    }

    #endregion
}
