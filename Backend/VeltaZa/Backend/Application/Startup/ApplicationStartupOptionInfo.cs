using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.Application.Startup;

internal class ApplicationStartupOptionInfo
{
    public ApplicationStartupOptionInfo(string profileDirectory, StartupOption option)
    {
        ProfileDirectory = profileDirectory;
        Option = option;
    }

    public string ProfileDirectory { get; }

    public StartupOption Option { get; }
}
