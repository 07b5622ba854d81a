/// <summary>
/// A service made when it is first used (a remote proxy of a contract, <see cref="LazyServiceProxy{TService}"/>).
/// </summary>
internal interface ILazyServiceAccessor<TService> where TService : class
{
    TService GetValue();
}
