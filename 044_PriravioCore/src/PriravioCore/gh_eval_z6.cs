internal interface ILogContext : ILogWriter
{
    public LogSettings GetSettings();

    public IDisposable CreateScope();

    public IDisposable PushWriter(ILogWriter writer);
}
