using NHibernate;

namespace VeltaZa.Backend.FileSystem.Contracts.Source;

/// <summary>
/// The search sources, read from the source table (<c>tz_FileSystemSource</c>).
/// </summary>
internal class SourceStore(ISessionFactory sessionFactory) : ISourceStore
{
    public SourceInfo GetOrDefault(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        using var session = sessionFactory.OpenStatelessSession();
        using var command = session.Connection.CreateCommand();
        command.CommandText = "select \"Id\", \"Directory\" from \"tz_FileSystemSource\"";
        using var reader = command.ExecuteReader();
        SourceInfo best = null;
        while (reader.Read())
        {
            if (reader.IsDBNull(1))
            {
                continue;
            }

            var source = new SourceInfo(reader.GetValue(0).ToString(), reader.GetString(1));
            var folder = source.Path.TrimEnd('/', '\\');
            var inside = path.Length == folder.Length
                ? string.Equals(path, folder, StringComparison.OrdinalIgnoreCase)
                : path.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && path.Length > folder.Length && path[folder.Length] is '/' or '\\';
            if (inside && (best is null || folder.Length > best.Path.TrimEnd('/', '\\').Length))
            {
                best = source;
            }
        }

        return best;
    }
}
