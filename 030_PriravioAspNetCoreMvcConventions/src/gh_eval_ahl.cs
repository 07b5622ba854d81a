/// <summary>
/// A service made when it is first used (a remote proxy of a contract, <see cref="LazyServiceProxy{TService}"/>).
/// </summary>
internal interface gh_eval_ahl<TService> where TService : class
{
    TService eval_ju();
}
