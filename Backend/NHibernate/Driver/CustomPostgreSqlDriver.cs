using NHibernate.Dialect;
using NHibernate.Driver;
using NHibernate.Extensions.Npgsql;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using NHibernate.AdoNet;
using NHibernate.Exceptions;
using Npgsql;
using NpgsqlTypes;

namespace NHibernate.Driver;

public sealed class CustomPostgreSqlDriver : NpgsqlDriver, IEmbeddedBatcherFactoryProvider
{
    public static string ConnectionString { get; set; }

    protected override void InitializeParameter(
        DbParameter dbParam,
        string name,
        NHibernate.SqlTypes.SqlType sqlType
    )
    {
        if (
            sqlType is NpgsqlType t
            && dbParam is NpgsqlParameter npgParam
        )
        {
            if (t.NpgDbType == (NpgsqlDbType.Array | NpgsqlDbType.Real) || sqlType is VectorSqlType)
            {
                dbParam.ParameterName = FormatNameForParameter(name);
                dbParam.DbType = DbType.Object;
            }
            else if (
                npgParam.NpgsqlDbType == (NpgsqlDbType.Array | NpgsqlDbType.Real) || dbParam.DbType == (DbType)1100
            )
            {
                dbParam.ParameterName = FormatNameForParameter(name);
                dbParam.DbType = DbType.Object;
            }
            else
            {
                base.InitializeParameter(dbParam, name, sqlType);
            }
        }
        else
            // otherwise, set it as the base would have
            base.InitializeParameter(dbParam, name, sqlType);
    }

    public override DbConnection CreateConnection()
    {
        return new CustomPostgreSqlConnection();
    }

    public override DbCommand CreateCommand()
    {
        return new CustomPostgreSqlCommand();
    }

    public override IResultSetsCommand GetResultSetsCommand(Engine.ISessionImplementor session)
    {
        // Npgsql 4.1 has removed support for multiple resultsets in SQL strings, and does not support the standard
        // SQL alternative. So a SQL string with multiple command can only be emulated with several DbCommand
        // objects. It is handled by BasicResultSetsCommand.
        return new BasicResultSetsCommand(session);
    }

    public System.Type BatcherFactoryClass => typeof(GenericBatchingBatcherFactory);
}
