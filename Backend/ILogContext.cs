using Priravio.Core.logging;

internal interface ILogContext : ILogWriter
{
    public BufferedPriravioLogger BeginParagraph();

    public IDisposable Suppress();

    public IDisposable Redirect(ILogWriter writer);
}
