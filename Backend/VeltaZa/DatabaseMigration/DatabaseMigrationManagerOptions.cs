namespace VeltaZa.DatabaseMigration;

/// <summary>
/// Options of <see cref="DatabaseMigrationManager"/>; the manager takes them and runs with none set.
/// </summary>
class DatabaseMigrationManagerOptions
{
}
