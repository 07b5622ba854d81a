using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// What the database boot starts from: the profile's start settings, the start type, the profile and data directories,
/// the program's directory and the profile's database (<see cref="eval_f"/>).
/// </summary>
internal class gh_eval_bda
{
    public readonly gh_eval_bc7 Option;

    public readonly string StartupType;

    public readonly DirectoryPath ProfileDirectory;

    public readonly DirectoryPath DataDirectory;

    public readonly string AppDirectory;

    public readonly gh_eval_bdh eval_f;

    public gh_eval_bda(gh_eval_bc7 option, string startupType, DirectoryPath profileDirectory, DirectoryPath dataDirectory,
        string appDirectory, gh_eval_bdh database)
    {
        Option = option;
        StartupType = startupType;
        ProfileDirectory = profileDirectory;
        DataDirectory = dataDirectory;
        AppDirectory = appDirectory;
        eval_f = database;
    }
}
