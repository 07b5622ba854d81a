namespace VeltaZa.DatabaseMigration;

/// <summary>
/// A database schema version, with the lowest program version (build number) that works with it.
/// </summary>
readonly struct DatabaseVersion
{
	public DatabaseVersion(int version, int minSupportedAppVersion)
	{
		Version = version;
		MinSupportedAppVersion = minSupportedAppVersion;
	}

	public int Version { get; }

	public int MinSupportedAppVersion { get; }

	public static int ToInt32(DatabaseVersion version) => version.Version;

	public static implicit operator int(DatabaseVersion version) => version.Version;

	public override string ToString() => $"{Version} (app {MinSupportedAppVersion}+)";
}
