/*
 * Reads EntityFileSystem rows through NHibernate, mostly by passing the base class's read session
 * to FileSystemQueries. Lookups can go by numeric or string ids, by entries that carry a directory
 * and a name, or by full path. Numeric ids are turned into strings so that both id overloads share
 * one query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;

namespace VeltaZa.Backend.FileSystem.Hibernate;

internal class FileSystemRepository : NHibernateRepository<EntityFileSystem>
{
    private FileSystemSettings _settings;

    public FileSystemRepository( ISessionFactory sessionFactory, IUnitOfWorkManager unitOfWorkManager, FileSystemSettings settings )
        : base( sessionFactory, unitOfWorkManager )
    {
        _settings = settings;
    }

    public Task<List<EntityFileSystem>> GetByIdsAsync( IEnumerable<long> ids )
    {
        return FileSystemQueries.GetByIdsAsync( GetReadSession(), ids.Select( id => id.ToString() ) );
    }

    public Task<List<EntityFileSystem>> GetByIdsAsync( IEnumerable<string> ids )
    {
        return FileSystemQueries.GetByIdsAsync( GetReadSession(), ids );
    }

    public Task<IList<EntityFileSystem>> FindByEntriesAsync<T>( IEnumerable<T> entries ) where T : IFileSystemEntry
    {
        return FileSystemQueries.FindByEntriesAsync<T>( GetReadSession(), entries );
    }

    public Task<IList<EntityFileSystem>> FindByPathsAsync( IEnumerable<string> paths )
    {
        return FileSystemQueries.FindByPathsAsync( GetReadSession(), paths );
    }

    private async Task<IList<EntityFileSystem>> FindByEntriesWithUnionAsync<T>( IList<T> entries ) where T : IFileSystemEntry
    {
        // Each entry gets one SELECT with two positional parameters, and the copies are joined by
        // union all, so two entries give two SELECTs and four parameters.
        var part = "SELECT * FROM tz_FileSystem where Directory = ? and Name = ?\r\nunion all\r\n";
        var builder = new StringBuilder( part.Length * entries.Count() );
        foreach ( var _ in entries )
        {
            builder.Append( part.AsSpan() );
        }

        // Drops the separator added after the last copy, so the statement ends with the final Name
        // = ?.
        var sql = builder.ToString( 0, builder.Length - "\r\nunion all\r\n".Length );
        var query = GetSession().CreateSQLQuery( sql );
        var index = 0;
        foreach ( var entry in entries )
        {
            // The directory is normalized and converted to its database form before binding.
            // Parameters follow the order of the SELECTs: directory first, then name.
            var directory = PathUtility.NormalizeDirectory( entry.Directory );
            query.SetParameter<string>( index++, DirectoryUtility.ToDatabaseValue( directory ) );
            query.SetParameter<string>( index++, entry.Name );
        }

        return await query.ListAsync<EntityFileSystem>().ConfigureAwait( false );
    }

    public Task<EntityFileSystem> FindByPathAsync( string path )
    {
        // Matches the exact Path string without normalizing it, and returns null when no row
        // matches.
        return GetSession().Query<EntityFileSystem>()
            .Where( x => x.Path == path )
            .FirstOrDefaultAsync();
    }
}
