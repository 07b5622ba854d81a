namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// 状态的读取方式 of a <see cref="StateService{TState}"/>: <c>LazyReload</c>, read through the service at each read of the state.
    /// </summary>
    internal enum LoadMethod
    {
        LazyReload
    }
}
