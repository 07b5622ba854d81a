internal interface ILogContext : ILogWriter
{
    public gh_eval_z9 eval_f8();

    public IDisposable eval_f6();

    public IDisposable eval_f7(ILogWriter writer);
}
