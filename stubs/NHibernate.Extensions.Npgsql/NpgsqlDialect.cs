// Stand-in for NHibernate.Extensions.Npgsql.NpgsqlDialect (package NHibernate.Extensions.Npgsql, not served here).
// 031's CustomPostgreSqlDialect derives from it and maps the type names itself; everything else (SQL generation,
// paging, sequences, identifier quoting) is NHibernate's own PostgreSQL 8.3+ dialect, which this hands on to.
using NHibernate.Dialect;

namespace NHibernate.Extensions.Npgsql;

public class NpgsqlDialect : PostgreSQL83Dialect
{
}
