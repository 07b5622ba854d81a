namespace VeltaZa.Core;

internal static class ExceptionEx
{
    private const string CanRetryKey = "__CanRetry";

    #region 异常是否可重试标记

    /// <summary>
    /// 获取异常是否可重试
    /// </summary>
    public static gh_eval_bff GetCanRetry(this Exception ex)
    {
        if (ex.Data.Contains(CanRetryKey))
        {
            return (gh_eval_bff)ex.Data[CanRetryKey];
        }
        return null;
    }

    /// <summary>
    /// 设置异常是否可重试标记
    /// </summary>
    public static T SetCanRetry<T>(this T ex, bool canRetry) where T : Exception
    {
        var canRetryFlag = new gh_eval_bff();
        canRetryFlag.SetEnabled(canRetry);
        ex.Data[CanRetryKey] = canRetryFlag;
        return ex;
    }

    #endregion
}
