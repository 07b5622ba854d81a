using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup.Database;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// What the database boot starts from: the profile's start settings, the start type, the profile and data directories,
/// the program's directory and the profile's database (<see cref="Database"/>).
/// </summary>
internal class DatabaseBootContext
{
    public readonly StartupOption Option;

    public readonly string StartupType;

    public readonly DirectoryPath ProfileDirectory;

    public readonly DirectoryPath DataDirectory;

    public readonly string AppDirectory;

    public readonly DatabaseInfo Database;

    public DatabaseBootContext(StartupOption option, string startupType, DirectoryPath profileDirectory, DirectoryPath dataDirectory,
        string appDirectory, DatabaseInfo database)
    {
        Option = option;
        StartupType = startupType;
        ProfileDirectory = profileDirectory;
        DataDirectory = dataDirectory;
        AppDirectory = appDirectory;
        Database = database;
    }
}
