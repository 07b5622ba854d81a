using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Backend.AI.Semantic.Models;

namespace VeltaZa.Backend.AI.Semantic.Services
{
    /// <summary>
    ///     SQL 命令执行器接口，提供基础的 SQL 查询执行能力
    /// </summary>
    public interface ISqlCommandExecutor
    {
        /// <summary>
        ///     执行不返回结果集的 SQL 命令（如 INSERT, UPDATE, DELETE）
        /// </summary>
        /// <param name="sql">SQL 命令文本</param>
        /// <param name="parameters">SQL 参数字典</param>
        Task ExecuteNonQueryAsync(string sql, Dictionary<string, object> parameters = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     执行返回多行结果的 SQL 查询
        /// </summary>
        /// <param name="sql">SQL 命令文本</param>
        /// <param name="parameters">SQL 参数字典</param>
        Task<List<SemanticChunk>> ExecuteReaderAsync(string sql, Dictionary<string, object> parameters = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     执行返回单个标量值的 SQL 查询（如 COUNT, AVG）
        /// </summary>
        /// <param name="sql">SQL 命令文本</param>
        /// <param name="parameters">SQL 参数字典</param>
        Task<object> ExecuteScalarAsync(string sql, Dictionary<string, object> parameters = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     执行 DataReader（不返回 DataTable）
        /// </summary>
        Task<IDataReader> ExecuteDataReaderAsync(string sql, Dictionary<string, object> parameters = null,
            CancellationToken cancellationToken = default);
    }
}
