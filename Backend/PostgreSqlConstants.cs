/// <summary>
/// Shared PostgreSQL tool names, port flag and data directory name, as compile-time constants.
/// </summary>
internal class PostgreSqlConstants
{
    public const string InitDb = "initdb";
    public const string Postgres = "postgres";
    public const string PgCtl = "pg_ctl";
    public const string PortOption = "-p";
    public const string DataDirectoryName = "drasatec.database";
}
