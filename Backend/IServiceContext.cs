/// <summary>
/// The service context a store runs in (set by its owner).
/// </summary>
internal interface IServiceContext
{
}
