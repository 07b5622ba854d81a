namespace VeltaZa.DatabaseMigration;

/// <summary>
/// The id under which a migration's version is stored in tz_Migration (else its class's full name).
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
class DatabaseMigrationAttribute : System.Attribute
{
	public DatabaseMigrationAttribute(string id)
	{
		Id = id;
	}

	public string Id { get; }
}
