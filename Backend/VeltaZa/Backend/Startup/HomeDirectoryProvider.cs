namespace VeltaZa.Backend.Startup;

internal class HomeDirectoryProvider
{
    private static readonly HomeDirectoryProvider s_instance = new();

    public static HomeDirectoryProvider GetInstance() => s_instance;

    public string HomeDirectory { get; private set; } = AppContext.BaseDirectory;

    public void SetHomeDirectory(string homeDirectory)
    {
        HomeDirectory = homeDirectory;
    }
}
