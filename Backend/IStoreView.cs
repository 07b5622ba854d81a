/// <summary>
/// A view of one store (implemented by the store accessor).
/// </summary>
internal interface IStoreView<TState> where TState : class, new()
{
}
