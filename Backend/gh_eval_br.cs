/*
 * Groups small backend helpers: quoting SQL values and building LIKE patterns, sorting NHibernate
 * and Npgsql exceptions into timeouts and concurrency conflicts, a date-gated beta expiry check,
 * fixed expiry message strings, and two response payload types. The types share no state. The only
 * mutable state is the counter that the caller owns and passes by reference to
 * BetaExpiry.IsExpired. The LIKE builders put each value through wildcard escaping first, then
 * backslash doubling, and only then add the percent signs, so the added wildcards are never
 * escaped.
 */
using System;

/// <summary>
/// SQL 条件构建工具类 - 提供 SQL 值转义、加引号和 LIKE 模式包装功能
/// </summary>
internal class SqlPatternHelper
{
    /// <summary>
    /// 判断字符串是否已以双引号开头
    /// </summary>
    public static bool IsQuoted(string value) {
        // Only the first character is checked, so a value that opens with a quote but never closes
        // it still counts as quoted; a null value throws here and in the two quoting methods
        // below.
        return value.StartsWith('"');
    }

    /// <summary>
    /// 若字符串尚未加引号，则在两端加上双引号
    /// </summary>
    public static string EnsureQuoted(string value) {
        if (IsQuoted(value)) {
            return value;
        }
        // Example: abc becomes "abc", while "abc stays unchanged because it already starts with a
        // quote.
        return "\"" + value + "\"";
    }

    /// <summary>
    /// 若字符串尚未加引号，则在两端加上双引号
    /// </summary>
    public static string WrapQuoted(string value) {
        if (IsQuoted(value)) {
            return value;
        }
        return "\"" + value + "\"";
    }

    /// <summary>
    /// 转义 SQL 字符串值中的反斜杠
    /// </summary>
    public static string EscapeBackslashes(string value) {
        return value.Replace("\\", "\\\\");
    }

    /// <summary>
    /// 前缀匹配：A%
    /// </summary>
    public static string WrapStartsWith(string value) {
        // Wildcards are escaped before backslashes are doubled and before the trailing percent
        // sign is appended, so the added % stays a live wildcard that matches any suffix.
        return EscapeLikeValue(SqlLikeEscaper.EscapeWildcards(value, new System.Nullable<char>(SearchConstants.LikeEscapeChar))) + "%";
    }

    /// <summary>
    /// 包含匹配：%A%
    /// </summary>
    public static string WrapContains(string value) {
        // Same escaping order as WrapStartsWith, with a percent sign on each side so the value can
        // match anywhere in the column.
        return "%" + EscapeLikeValue(SqlLikeEscaper.EscapeWildcards(value, new System.Nullable<char>(SearchConstants.LikeEscapeChar))) + "%";
    }

    /// <summary>
    /// 转义 LIKE 模式值中的反斜杠
    /// </summary>
    public static string EscapeLikeValue(string value) {
        // Example: a\b becomes a\\b.
        return value.Replace("\\", "\\\\");
    }

    public SqlPatternHelper() {
    }
}

/// <summary>
/// 数据库错误分类助手 - 判断异常是否为超时、数据库错误或约束冲突
/// </summary>
internal class DbErrorClassifier
{
    /// <summary>
    /// PostgreSQL SQLSTATE '23505' = unique_violation 约束冲突
    /// </summary>
    public const string UniqueViolationSqlState = "23505";

    /// <summary>
    /// 判断异常链中是否含有并发竞态造成的冲突：唯一约束冲突 (23505) 或影响行数不符
    /// </summary>
    public static bool IsConcurrencyConflict(System.Exception exception) {
        // ExceptionHelper.FindInChain receives IsConflictException as the test for each exception;
        // a non-null match means some exception in the chain was a conflict.
        return ExceptionHelper.FindInChain(exception, IsConflictException) != null;
    }

    /// <summary>
    /// 判断异常是否为数据库相关异常（NHibernate 或 PostgreSQL）
    /// </summary>
    public static bool IsDatabaseException(System.Exception exception) {
        // Only the given exception is tested, not its inner exceptions, unlike IsTimeout and
        // IsConcurrencyConflict.
        if (exception is NHibernate.Exceptions.GenericADOException) {
            return true;
        }
        if (exception is NHibernate.HibernateException) {
            return true;
        }
        if (exception is NHibernate.AdoNet.TooManyRowsAffectedException) {
            return true;
        }
        return exception is Npgsql.PostgresException;
    }

    /// <summary>
    /// 判断异常链中是否含有超时错误
    /// </summary>
    public static bool IsTimeout(System.Exception exception) {
        return ExceptionHelper.FindInChain(exception, IsTimeoutException) != null;
    }

    private static bool IsConflictException(System.Exception exception) {
        // A TooManyRowsAffectedException counts as a conflict on its own; any other type must be a
        // PostgresException whose SqlState equals 23505.
        if (exception is NHibernate.AdoNet.TooManyRowsAffectedException) {
            return true;
        }
        Npgsql.PostgresException postgresException = exception as Npgsql.PostgresException;
        if (postgresException == null) {
            return false;
        }
        return postgresException.SqlState == UniqueViolationSqlState;
    }

    private static bool IsTimeoutException(System.Exception exception) {
        // Three cases count as a timeout: this exact message text, a direct inner
        // TimeoutException, or the exception itself being a TimeoutException.
        if (exception.Message == "The Command Timeout expired before the operation completed.") {
            return true;
        }
        if (exception.InnerException is System.TimeoutException) {
            return true;
        }
        return exception is System.TimeoutException;
    }

    public DbErrorClassifier() {
    }
}

/// <summary>
/// 状态响应载荷类
/// </summary>
/// <typeparam name="TStatus">状态枚举类型</typeparam>
[ApiModel]
internal class StatusResponse<TStatus>
{
    /// <summary>
    /// Status is required, so it must be set in an object initializer; StatusCode, StatusText and
    /// UpdatedAt may stay null.
    /// </summary>
    private TStatus _status;

    private string _statusCode;

    private string _statusText;

    private System.Nullable<System.DateTime> _updatedAt;

    /// <summary>
    /// 状态值
    /// </summary>
    public required TStatus Status {
        get {
            return _status;
        }
        set {
            _status = value;
        }
    }

    /// <summary>
    /// 状态代码
    /// </summary>
    public string StatusCode {
        get {
            return _statusCode;
        }
        set {
            _statusCode = value;
        }
    }

    /// <summary>
    /// 状态文本描述
    /// </summary>
    public string StatusText {
        get {
            return _statusText;
        }
        set {
            _statusText = value;
        }
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    public System.Nullable<System.DateTime> UpdatedAt {
        get {
            return _updatedAt;
        }
        set {
            _updatedAt = value;
        }
    }

    public StatusResponse() {
    }
}

/// <summary>
/// 内测版本过期判断工具类
/// </summary>
internal class BetaExpiry
{
    /// <summary>
    /// 版本过期提示消息
    /// </summary>
    public const string ExpiredMessage = "此内测版本已过时，无法使用内容搜索，请下载新版本！";

    /// <summary>
    /// 过期提示的补充说明
    /// </summary>
    public const string RestartHint = " 可重启程序引擎短暂续用。";

    /// <summary>
    /// 默认过期触发概率（百分比）
    /// </summary>
    public const int DefaultFailurePercent = 50;

    public const bool TriggerOnEveryStart = true;

    /// <summary>
    /// 过期后仍可免费使用的次数
    /// </summary>
    public const int FreeUses = 5;

    /// <summary>
    /// 过期日期的年份
    /// </summary>
    public const int ExpiryYear = 2027;

    /// <summary>
    /// 过期日期的月份
    /// </summary>
    public const int ExpiryMonth = 6;

    public const BetaTriggerMode TriggerMode = BetaTriggerMode.Default;

    public const string Separator = "_";

    /// <summary>
    /// 判断是否应按过期处理：过期日期之后，用掉免费次数后按给定概率触发。
    /// </summary>
    /// <param name="useCount">使用次数计数器，每次调用加一</param>
    /// <param name="failurePercent">触发概率（百分比）</param>
    public static bool IsExpired(ref int useCount, int failurePercent = DefaultFailurePercent) {
        // Up to and including midnight local time on the first day of the expiry month, the method
        // returns false without touching the counter.
        if (System.DateTime.Now <= new System.DateTime(ExpiryYear, ExpiryMonth, 1)) {
            return false;
        }
        // Increment is atomic, so callers that share one counter each see a distinct prior value.
        // With a counter starting at 0, the first six calls after the date see prior values 0
        // through 5, none of which exceeds FreeUses, and so return false.
        if (System.Threading.Interlocked.Increment(ref useCount) - 1 > FreeUses) {
            // Next gives 0 to 99. With the default 50, only 51 through 99 pass, so 49 of 100 draws
            // return true. A failurePercent of 0 never returns true, and 100 returns true for 99
            // of 100 draws.
            return System.Random.Shared.Next(0, 100) > 100 - failurePercent;
        }
        return false;
    }

    /// <summary>
    /// 获取过期消息
    /// </summary>
    public static string GetExpiredMessage() {
        // RestartHint begins with a space, which separates the two sentences.
        return ExpiredMessage + RestartHint;
    }

    /// <summary>
    /// Calls to this method are dropped at compile time unless DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugTrace() {
    }

    public BetaExpiry() {
    }
}

/// <summary>
/// Usages of this attribute are kept in metadata only when DEBUG is defined at the use site.
/// </summary>
[System.Diagnostics.Conditional("DEBUG")]
internal class DebugOnlyAttribute : System.Attribute
{
    public DebugOnlyAttribute() {
    }
}

/// <summary>
/// 订阅到期消息常量
/// </summary>
internal class SubscriptionMessages
{
    /// <summary>
    /// 此订阅已到期 - 内容搜索不可用
    /// </summary>
    public const string ContentSearchExpired = "此订阅已到期，内容搜索功不可用";

    /// <summary>
    /// 此订阅已到期 - 文件变更扫描不可用
    /// </summary>
    public const string ChangeScanExpired = "此订阅已到期，无法使用文件变更扫描";

    /// <summary>
    /// These characters match the start of the three expiry messages in this class.
    /// </summary>
    public const string ExpiredPrefix = "此订";

    /// <summary>
    /// 索引文件
    /// </summary>
    public const string IndexFileLabel = "索引文件";

    /// <summary>
    /// 设置
    /// </summary>
    public const string SettingsLabel = "设置";

    /// <summary>
    /// 此订阅已到期 - 一次只能对一个索引文件夹进行搜索
    /// </summary>
    public const string SingleIndexFolderOnly = "此订阅已到期，一次只能对一个索引文件夹进行搜索，请在高级搜索选项中设置";

    /// <summary>
    /// 结尾标记字符串
    /// </summary>
    public const string EndMarker = "End";

    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugTrace() {
    }

    public SubscriptionMessages() {
    }
}

/// <summary>
/// 带单个字符串值的响应类
/// </summary>
internal class ValueResponse : ResponseBase
{
    public string Value;

    public void SetValue(string value) {
        // The value is assigned as given, with no copy or check.
        Value = value;
    }

    public ValueResponse() {
    }
}
