/*
 * Maps NHibernate SqlType descriptions to PostgreSQL column type names, with one extra case that
 * yields the pgvector "vector" type; any DbType not matched falls back to the Npgsql dialect's own
 * mapping. Defining DEBUG here keeps the Debug.Assert and Debug.Fail calls compiled into this file
 * in every build configuration, since those methods are conditional on that symbol.
 */
#define DEBUG

using NHibernate.Extensions.Npgsql;
using NHibernate.SqlTypes;
using System.Data;
using System.Diagnostics;

namespace NHibernate.Dialect
{
    /// <summary>
    /// CustomPostgreSqlDialect is a specialized NHibernate SQL dialect tailored for PostgreSQL.
    /// It extends the NpgsqlDialect to provide additional support for specific SQL types,
    /// such as vector data types, and overrides the GetTypeName method to map
    /// various DbTypes to their corresponding PostgreSQL type names.
    /// </summary>
    public sealed class CustomPostgreSqlDialect : NpgsqlDialect
    {
        public CustomPostgreSqlDialect()
            : base()
        {
        }

        /// <summary>
        /// Only the DbType picks the name. Outside the fixed-length char cases, length, precision
        /// and scale are ignored, so a String of length 100 still yields plain "varchar".
        /// </summary>
        public override string GetTypeName(SqlType sqlType)
        {
            switch (sqlType.DbType)
            {
                // This cast value is matched as it stands. It is the only case that checks the
                // SqlType's runtime class, and it returns "vector" whether or not those checks
                // pass.
                case (DbType)1100:
                    // The unbraced if/else makes the assert the if-branch and Debug.Fail the
                    // else-branch; neither one alters the returned name.
                    if (sqlType is NpgsqlType npgSqlType)
                        Debug.Assert(
                            npgSqlType.NpgDbType == VectorSqlType.VectorNpgsqlDbType,
                            "npgSqlType.NpgDbType == VectorSqlType.VectorNpgsqlDbType");
                    else
                        Debug.Fail("sqlType is not NpgsqlType");
                    return "vector";
                case DbType.AnsiString:
                    return "varchar";
                case DbType.Binary:
                    return "bytea";
                // PostgreSQL has no one-byte integer, so Byte and SByte both widen to smallint.
                case DbType.Byte:
                    return "smallint";
                case DbType.Boolean:
                    return "boolean";
                case DbType.Currency:
                    return "money";
                case DbType.Date:
                    return "date";
                case DbType.DateTime:
                    return "timestamp";
                case DbType.Decimal:
                    return "numeric";
                case DbType.Double:
                    return "double precision";
                case DbType.Guid:
                    return "uuid";
                case DbType.Int16:
                    return "smallint";
                case DbType.Int32:
                    return "integer";
                case DbType.Int64:
                    return "bigint";
                case DbType.Object:
                    return "jsonb";
                case DbType.SByte:
                    return "smallint";
                case DbType.Single:
                    return "real";
                case DbType.String:
                    return "varchar";
                case DbType.Time:
                    return "time";
                // UInt16 and UInt32 move up one size so their range fits: a UInt16 of 65535
                // exceeds smallint's 32767, so it needs integer.
                case DbType.UInt16:
                    return "integer";
                case DbType.UInt32:
                    return "bigint";
                case DbType.UInt64:
                    return "bigint";
                case DbType.VarNumeric:
                    return "numeric";
                case DbType.AnsiStringFixedLength:
                    // A defined length is written into the name, so Length 10 gives "char(10)";
                    // without one, plain "char" is returned.
                    return sqlType.LengthDefined ? $"char({sqlType.Length})" : "char";
                case DbType.StringFixedLength:
                    return sqlType.LengthDefined ? $"char({sqlType.Length})" : "char";
                case DbType.Xml:
                    return "xml";
                case DbType.DateTime2:
                    return "timestamp";
                case DbType.DateTimeOffset:
                    return "timestamptz";
            }
            return base.GetTypeName(sqlType);
        }
    }
}
