#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释

namespace VeltaZa.Backend.Startup.DrasaTec;

/// <summary>
/// 数据库类型
/// </summary>
internal enum GhDatabaseOption : sbyte
{
    /// <summary>
    /// Mysql数据库
    /// </summary>
    Mysql = 1,
    /// <summary>
    /// MariaDb
    /// </summary>
    MariaDb,
    /// <summary>
    /// PostgreSql数据库
    /// </summary>
    PostgreSql,
    /// <summary>
    /// Redis数据库
    /// </summary>
    Redis,
    /// <summary>
    /// Mongo数据库
    /// </summary>
    Mongo,
}
