internal interface ILogContextAccessor
{
    public ILogContext Context { get; }
}
