namespace VeltaZa.DatabaseMigration;

/// <summary>
/// One step of a migration: the SQL that brings the database to <see cref="Version"/>.
/// </summary>
class DatabaseMigrationScript
{
	public DatabaseMigrationScript(string sql, int version, int minSupportedAppVersion)
	{
		Sql = sql;
		Version = new DatabaseVersion(version, minSupportedAppVersion);
	}

	public string Sql { get; }

	public DatabaseVersion Version { get; }
}
