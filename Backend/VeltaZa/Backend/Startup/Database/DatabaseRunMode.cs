namespace VeltaZa.Backend.Startup.Database;
#nullable enable

/// <summary>
/// Where the database server's programs come from: shipped with the program into the profile's database directory
/// (<see cref="Integrated"/>), or installed on the system (<see cref="System"/>, the folder a setting names).
/// </summary>
internal enum DatabaseRunMode {
   Integrated,
   System,
}
