/// <summary>
/// Gives the context of the current request.
/// </summary>
internal interface IServiceScopeContextAccessor
{
	IServiceScopeContext GetContext();
}
