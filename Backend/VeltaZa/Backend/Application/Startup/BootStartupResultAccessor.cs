namespace VeltaZa.Backend.Application.Startup;

internal class BootStartupResultAccessor
{
    public BootStartupResultAccessor(BootStartupResult result)
    {
        Result = result;
    }

    public BootStartupResult Result { get; }
}
