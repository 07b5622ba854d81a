namespace VeltaZa.Backend.Application.Startup;

internal class StartupSettingWrapper<T>
{
    public StartupSettingWrapper(T startup)
    {
        Startup = startup;
    }

    public T Startup { get; }
}
