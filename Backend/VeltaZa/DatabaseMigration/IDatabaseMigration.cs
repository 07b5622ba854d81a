namespace VeltaZa.DatabaseMigration;

/// <summary>
/// A database migration: brings the program's database from the version stored in tz_Migration to the next one, up to
/// <see cref="Latest"/>. <see cref="DatabaseMigrationManager"/> runs them in <see cref="Order"/>.
/// </summary>
interface IDatabaseMigration
{
	/// <summary>Where the migration runs among the others (lower first).</summary>
	int Order => 0;

	/// <summary>The migration's name in the log.</summary>
	string FullName => GetType().FullName;

	/// <summary>The version a database has after every step of this migration.</summary>
	DatabaseVersion Latest { get; }

	/// <summary>Applies the step after <paramref name="currentVersion"/> and returns the version it reached.</summary>
	System.Threading.Tasks.Task<DatabaseVersion> Migrate(int currentVersion);
}
