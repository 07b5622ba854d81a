// Stand-in for NHibernate.Extensions.Npgsql.NpgsqlType (package NHibernate.Extensions.Npgsql, not served here):
// an NHibernate SqlType that also carries the Npgsql parameter type, so a driver can set NpgsqlParameter.NpgsqlDbType
// for types that System.Data.DbType cannot name (031's VectorSqlType for pgvector columns).
using System.Data;
using NHibernate.SqlTypes;
using NpgsqlTypes;

namespace NHibernate.Extensions.Npgsql;

[Serializable]
public class NpgsqlType : SqlType
{
    public NpgsqlType(DbType dbType, NpgsqlDbType npgDbType)
        : base(dbType)
    {
        NpgDbType = npgDbType;
    }

    public NpgsqlDbType NpgDbType { get; }
}
