/*
 * Stores and removes vector records tied to items of type T. SaveAsync hands a batch's file list
 * to the inherited bulk save. BulkDeleteAsync runs an HQL bulk delete on a session from the
 * session provider, matching records by path after passing each path through
 * FileSystemUtil.StandardizePath. A private helper opens its own Npgsql data source with vector
 * support and inserts embeddings directly. The public interface exposes only deletion by path.
 */
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;

using NHibernate.Linq.Functions;
using NHibernate.Linq;
using NHibernate;
using Microsoft.Extensions.Logging;
using Npgsql;
using System.Text;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// 向量文件的数据库处理操作
/// </summary>
internal class VectorFileRepository<T>(ISessionProvider sessionProvider, ILogger<VectorFileRepository<T>> logger) : BaseLoggedRepository<string, VectorFile>(sessionProvider, logger), IVectorFileRepository<T> where T : IItem
{
    /// <summary>
    /// Kept so BulkDeleteAsync can get a session and issue a query directly rather than going
    /// through the base repository's methods.
    /// </summary>
    private readonly ISessionProvider _sessionProvider = sessionProvider;
    private ILogger _logger = logger;

    /// <summary>
    /// 保存向量数据
    /// </summary>
    /// <param name="batch">待保存的向量数据</param>
    /// <returns></returns>
    public Task SaveAsync(VectorFileBatch batch)
    {
        // Only the batch's file list is passed on; the base class performs the bulk write.
        return base.BulkSaveAsync(batch.GetFiles());
    }

    private static async Task BulkInsertAsync(VectorFileBatch batch)
    {
        NpgsqlDataSource dataSource = null;
        try
        {
            NpgsqlDataSourceBuilder builder = new("conn");
            // UseVector registers the pgvector type mapping so Vector values can be bound as
            // command parameters.
            _ = builder.UseVector();
            dataSource = builder.Build();

            await using NpgsqlConnection connection = dataSource.OpenConnection();
            IList<VectorFile> itemList = batch.GetFiles();

            // 构建多行 INSERT 语句
            StringBuilder sqlBuilder = new();
            int paramIndex = 0;

            for (int i = 0; i < itemList.Count; i++)
            {
                _ = sqlBuilder.Append($"(${paramIndex++},${paramIndex++},${paramIndex++},${paramIndex++},)");
            }

            // 创建命令
            using NpgsqlCommand command = new ($@"INSERT INTO items (embedding) VALUES ($1)", connection);

            // 添加所有参数
            foreach (var item in itemList)
            {
                command.Parameters.AddWithValue(item.Vector);
            }

            // 执行
            await command.ExecuteNonQueryAsync();
        }
        finally
        {
            // The null check covers a failure while building the data source, before it is
            // assigned; otherwise the source is disposed even when opening or executing throws.
            if (dataSource is not null)
            {
                dataSource.Dispose();
            }
        }
    }

    /// <summary>
    /// 删除指定的向量数据
    /// </summary>
    /// <param name="paths"></param>
    /// <returns></returns>
    public Task<int> BulkDeleteAsync(params IEnumerable<string> paths)
    {
        // 删除索引文件
        return _sessionProvider.GetSession().CreateQuery($"delete from {typeof(VectorFile).FullName} where {nameof(IIndexFile.Path)} in (:paths)")
            .SetParameterList("paths", paths.Select(FileSystemUtil.StandardizePath))
            .ExecuteUpdateAsync();
    }
}

/// <summary>
/// Only deletion by path is part of this contract; SaveAsync is not declared here.
/// </summary>
public interface IVectorFileRepository<T> where T : IItem
{
    /// <summary>
    /// 删除指定的向量数据
    /// </summary>
    /// <param name="paths">待删除的文件</param>
    /// <returns></returns>
    Task<int> BulkDeleteAsync(IEnumerable<string> paths);
}
