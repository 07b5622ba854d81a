/// <summary>
/// Holds a migration record's identifier, its version number and a minimum supported app version.
/// </summary>
internal class MigrationModel
{
  public MigrationModel()
  {
  }

  public MigrationModel(string id, int version)
  {
    Id = id;
    Version = version;
  }

  public string Id { get; init; }

  public int Version { get; set; }

  public int MinSupportedAppVersion { get; set; }
}
