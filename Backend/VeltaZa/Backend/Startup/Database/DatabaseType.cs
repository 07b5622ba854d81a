namespace VeltaZa.Backend.Startup.Database;
#nullable enable

/// <summary>
/// The database server a profile runs: PostgreSQL, or the older MariaDB and embedded ("DrasaTec.Database") servers.
/// </summary>
internal enum DatabaseType {
   PostgresDb,
   MariaDb,
   EntityDb,
}
