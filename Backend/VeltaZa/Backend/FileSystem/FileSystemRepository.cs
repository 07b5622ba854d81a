using NHibernate;
using Npgsql;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads files of the file table (<c>tz_FileSystem</c>) over the session's connection.
/// </summary>
internal class FileSystemRepository(ISessionFactory sessionFactory) : IFileSystemRepository
{
    public async Task<List<VeltaZa.AI.Semantic.FileSystem>> GetListAsync(string[] ids)
    {
        var result = new List<VeltaZa.AI.Semantic.FileSystem>();
        if (ids is not { Length: > 0 })
        {
            return result;
        }

        using var session = sessionFactory.OpenStatelessSession();
        await using var command = session.Connection.CreateCommand();
        command.CommandText = "select \"Id\", \"Path\", \"Name\", \"Extension\", \"SourceId\" from \"tz_FileSystem\" where \"Id\" = any(@ids)";
        var parameter = command.CreateParameter();
        parameter.ParameterName = "ids";
        parameter.Value = ids;
        command.Parameters.Add(parameter);
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            result.Add(new VeltaZa.AI.Semantic.FileSystem
            {
                Id = reader.GetString(0),
                Path = reader.IsDBNull(1) ? null : reader.GetString(1),
                Name = reader.IsDBNull(2) ? null : reader.GetString(2),
                Extension = reader.IsDBNull(3) ? null : reader.GetString(3),
                SourceId = reader.IsDBNull(4) ? null : reader.GetString(4)
            });
        }

        return result;
    }
}
