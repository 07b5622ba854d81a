using Priravio.Core.Game;

namespace VeltaZa.Backend.Startup.Database;
#nullable enable

/// <summary>
/// The database server the boot started: its process (the server itself, or the control tool that started it), and the
/// configuration file of the first connection to it.
/// </summary>
internal class DatabaseInterface(ProcessRunner process, string configFile) {
   public ProcessRunner Process    { get; } = process;
   public string     ConfigFile { get; } = configFile;
}
