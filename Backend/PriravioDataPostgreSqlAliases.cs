// Build-wide aliases of part 031 (Priravio.Data.PostgreSql): names used by callers for the readable classes of this part.
global using CustomPostgreSqlConnection = Priravio.Data.PostgreSql.pgsql_impl.VectorDbConnection;
global using CustomPostgreSqlCommand = NHibernate.Extensions.Npgsql.NpgsqlCommand;
