using Priravio.Core.logging;

internal interface ILogContext : ILogWriter
{
    public BufferedPriravioLogger eval_f8();

    public IDisposable eval_f6();

    public IDisposable eval_f7(ILogWriter writer);
}
