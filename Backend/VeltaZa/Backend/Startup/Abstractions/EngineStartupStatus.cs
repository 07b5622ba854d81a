namespace VeltaZa.Backend.Startup.Abstractions
{
    internal enum EngineStartupStatus
    {
        Starting = 0,
        Completed = 1,
        Failed = 2
    }
}
