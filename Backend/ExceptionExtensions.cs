using System;
using Priravio.Components.ModelBinding;
using Priravio.ErrorHandling;

/// <summary>
/// 异常扩展方法 - 为 Exception 添加额外信息
///
/// 核心功能：
/// - 异常信息：自定义消息、错误码、异常参考编号
/// - 错误分类：设置或读取严重级别
/// - 日志控制：记录异常被写入日志的次数
/// - 模型验证：保存验证错误信息
///
/// 设计模式：
/// - 扩展模式：为 Exception 类型添加新方法
/// - 链式调用：方法返回异常本身，可继续链式调用
///
/// 额外信息保存在 Exception.Data 中，首次写入时才创建。
/// </summary>
internal static class ExceptionExtensions
{
  private const string ExtraInfoKey = "__ExceptionExtraInfo";

  /// <summary>
  /// 增加异常被记录到日志的次数。
  /// </summary>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <returns>异常对象本身</returns>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  public static T MarkLogged<T>(this T ex) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618
    ex.GetOrCreateExtraInfo().LogCount++;
    return ex;
  }

  /// <summary>
  /// 获取异常中保存的模型验证错误。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <param name="ex">异常对象</param>
  /// <returns>ModelStateDictionary，没有时返回 null</returns>
  public static ModelStateDictionary GetModelState(this Exception ex)
  {
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));

    var info = ex.GetExtraInfo(false);
    if (info != null)
      return info.ModelState;
    else
      return null;
  }

  /// <summary>
  /// 向异常添加一条模型验证错误。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="key">key</param>
  /// <param name="message">message</param>
  /// <returns>异常对象本身</returns>
  public static T WithModelError<T>(this T ex, string key, string message) where T : Exception
  {
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));

    var info = ex.GetOrCreateExtraInfo();

    ModelStateDictionary state = null;
    if (info.ModelState == null)
      info.ModelState = state = new ModelStateDictionary();
    else
      state = info.ModelState;

    state.AddModelError(key, message);

    return ex;
  }

  /// <summary>
  /// 为异常设置自定义错误消息。
  /// </summary>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="message">message</param>
  /// <returns>异常对象本身</returns>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  public static T WithMessage<T>(this T ex, string message) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    var info = ex.GetOrCreateExtraInfo();
    info.CustomErrorMessage = message;
    return ex;
  }

  /// <summary>
  /// 获取异常的自定义错误消息。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <param name="ex">异常对象</param>
  /// <returns>自定义错误消息，没有时返回 null</returns>
  public static string GetCustomMessage(this Exception ex)
  {
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
    
    var info = ex.GetExtraInfo(false);
    if (info != null)
      return info.CustomErrorMessage;
    else
      return null;
  }

  /// <summary>
  /// 设置异常的严重级别。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="severity">severity</param>
  /// <returns>异常对象本身</returns>
  public static T WithSeverity<T>(this T ex, ErrorSeverity severity) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    var info = ex.GetOrCreateExtraInfo();
    info.Severity = severity;
    return ex;
  }

  /// <summary>
  /// 将异常标记为关键错误。
  /// </summary>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <returns>异常对象本身</returns>
  public static T MarkCritical<T>(this T ex) where T : Exception
  {
#pragma warning disable CS0618
    return ex.WithSeverity(ErrorSeverity.Critical);
#pragma warning restore CS0618
  }

  /// <summary>
  /// 将异常标记为提示类别。
  /// </summary>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <returns>异常对象本身</returns>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  public static T MarkWarning<T>(this T ex) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));

    return ex.WithSeverity(ErrorSeverity.Warning);
#pragma warning restore CS0618
  }

  /// <summary>
  /// 将异常标记为提示类别（MarkWarning 的另一调用名，各版本的调用方以 eval_a 调用）。
  /// </summary>
  public static T AsWarning<T>(this T ex) where T : Exception => ex.MarkWarning();

  /// <summary>
  /// 获取异常的严重级别，没有额外信息时返回 Error。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <param name="ex">异常对象</param>
  /// <returns>ErrorSeverity</returns>
  public static ErrorSeverity GetSeverity(this Exception ex)
  {
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));

    var info = ex.GetExtraInfo(false);
    if (info != null)
      return info.Severity;
    else
      return ErrorSeverity.Error;
  }

  /// <summary>
  /// 判断异常是否为提示类别。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <param name="ex">异常对象</param>
  /// <returns>bool</returns>
  public static bool IsWarning(this Exception ex)
  {
    return ex.GetSeverity() == ErrorSeverity.Warning;
  }

  /// <summary>
  /// 为异常设置异常参考编号。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="exceptionId">exceptionId</param>
  /// <returns>异常对象本身</returns>
  public static T WithExceptionId<T>(this T ex, string exceptionId) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    var info = ex.GetOrCreateExtraInfo();
    info.ExceptionId = exceptionId;
    return ex;
  }

  /// <summary>
  /// 为异常设置错误代码。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="errorCode">错误代码</param>
  /// <returns>异常对象本身</returns>
  public static T WithErrorCode<T>(this T ex, string errorCode) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    var info = ex.GetOrCreateExtraInfo();
    info.ErrorCode = errorCode;
    return ex;
  }

  /// <summary>
  /// 获取异常参考编号。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="searchInner">是否继续在内部异常中查找</param>
  /// <returns>异常参考编号，没有时返回 null</returns>
  public static string GetExceptionId<T>(this T ex, bool searchInner = false) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    var info = GetExtraInfo(ex, searchInner);
    if (info != null)
      return info.ExceptionId;
    else
      return null;
  }

  /// <summary>
  /// 将额外的异常信息设置到 Exception.Data 中。
  /// </summary>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="info">额外的异常信息</param>
  /// <returns>异常对象本身</returns>
  public static T WithExtraInfo<T>(this T ex, ExceptionExtraInfo info) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    ex.Data[ExtraInfoKey] = info;
    return ex;
  }

  /// <summary>
  /// 获取异常额外扩展信息。
  /// </summary>
  /// <remarks>
  /// 首先从异常本身的 Data 属性中获取扩展信息；如果 searchInner 为 true，则继续在内部异常中查找。
  /// 如果仍然没有找到，但异常链中存在 BusinessException，则根据其错误码和详情返回一个提示类别的新实例（不会保存到异常中）。
  /// </remarks>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  /// <param name="ex">异常对象</param>
  /// <param name="searchInner">是否继续在内部异常中查找</param>
  /// <returns>ExceptionExtraInfo，没有时返回 null</returns>
  public static ExceptionExtraInfo GetExtraInfo(this Exception ex, bool searchInner = false)
  {
#pragma warning disable CS0618
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));
#pragma warning restore CS0618

    var rtnInfo = (ExceptionExtraInfo)ex.Data[ExtraInfoKey];
    var inner = ex.InnerException;
    while (rtnInfo == null && searchInner && inner != null)
    {
      rtnInfo = inner.Data[ExtraInfoKey] as ExceptionExtraInfo;
      inner = inner.InnerException;
    }

    if (rtnInfo != null)
      return rtnInfo;

    var business = ExceptionFinder.FindMatching<BusinessException>(ex);
    if (business == null)
      return null;

    return new ExceptionExtraInfo(business.Code, business.Details, ErrorSeverity.Warning);
  }

  /// <summary>
  /// 如果异常中已经嵌入 ExceptionExtraInfo 类型扩展参数，则返回此参数。
  /// 如果没有，则创建一个新的，并设置到异常数据中。
  /// 如果异常中的对象数据没有参与序列化，则无法在序列化后继续操作，请使用异常参考编号，然后在发现问题的时候，关联到原始的异常信息
  /// </summary>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="searchInner">是否继续在内部异常中查找</param>
  /// <returns>ExceptionExtraInfo</returns>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出ArgumentNullException异常</exception>
  /// <remarks>
  /// <para>该方法实现了异常扩展信息的延迟创建和缓存机制：</para>
  /// <list type="bullet">
  /// <item>首先检查异常数据中是否已存在扩展信息</item>
  /// <item>如果不存在，则创建新的扩展信息并缓存</item>
  /// </list>
  /// <example>
  /// <code>
  /// var ex = new Exception("原始异常");
  /// var info = ex.GetOrCreateExtraInfo(); // 首次调用创建扩展信息
  /// info.CustomErrorMessage = "自定义错误消息";
  /// 
  /// // 后续调用返回相同的扩展信息对象
  /// var sameInfo = ex.GetOrCreateExtraInfo();
  /// Assert.Same(info, sameInfo);
  /// </code>
  /// </example>
  /// </remarks>
  public static ExceptionExtraInfo GetOrCreateExtraInfo<T>(this T ex, bool searchInner = false) where T : Exception
  {
    if (ex == null)
      throw new ArgumentNullException(nameof(ex));

    var rtnInfo = GetExtraInfo(ex, searchInner);
    if (rtnInfo != null && IsStored(ex, rtnInfo, searchInner))
      return rtnInfo;

    // 首先尝试获取，找不到则创建新的并保存，下一次再来找的时候就可以成功获取了。
    var info = rtnInfo ?? new ExceptionExtraInfo();
    ex.Data[ExtraInfoKey] = info;
    return info;
  }

  private static bool IsStored(Exception ex, ExceptionExtraInfo info, bool searchInner)
  {
    for (var e = ex; e != null; e = searchInner ? e.InnerException : null)
      if (ReferenceEquals(e.Data[ExtraInfoKey], info))
        return true;
    return false;
  }

  /// <summary>
  /// 创建用于链式设置异常信息的包装对象。
  /// </summary>
  /// <typeparam name="T">异常类型</typeparam>
  /// <param name="ex">异常对象</param>
  /// <param name="create">create</param>
  /// <returns>包装对象</returns>
  /// <exception cref="ArgumentNullException">当 ex 参数为 null 时抛出</exception>
  public static ExceptionBuilder<T> WithEx<T>(this T ex, bool create = false) where T : Exception
  {
#pragma warning disable CS0618
    if (ex == null)
#pragma warning restore CS0618
      throw new ArgumentNullException(nameof(ex));

    return new ExceptionBuilder<T>(ex);
  }
}
