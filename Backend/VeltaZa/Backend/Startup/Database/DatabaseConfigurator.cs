namespace VeltaZa.Backend.Startup.Database;
#nullable enable

/// <summary>
/// Which configuration a database evaluation's session factory was built from.
/// </summary>
internal enum DatabaseConfigurator {
   /// <summary>The profile's db.config: the program's own database, its schema set up and migrated.</summary>
   eval_c = 2,
}
