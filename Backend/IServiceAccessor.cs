/// <summary>
/// Gets a service when it is needed (not when its user is made).
/// </summary>
internal interface IServiceAccessor<T>
{
    T Get();
}
