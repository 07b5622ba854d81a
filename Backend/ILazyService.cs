/// <summary>
/// A service made when it is first used, under the name other callers give it (<see cref="ILazyServiceAccessor{TService}"/>, with
/// its value as <see cref="Value"/>).
/// </summary>
internal interface ILazyService<TService> : ILazyServiceAccessor<TService> where TService : class
{
    TService Value => GetValue();
}
