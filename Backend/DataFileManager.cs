using Microsoft.Extensions.Options;
using VeltaZa.Backend.Startup;

/// <summary>
/// The program's data files: where they live (the start options' data directory).
/// </summary>
internal class DataFileManager
{
    public DataFileManager(IOptions<StartupOption> startupOption)
    {
        StartupOption = startupOption.Value;
    }

    public StartupOption StartupOption { get; }
}
