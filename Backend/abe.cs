/// <summary>
/// Creates the context of a new request in its own service scope.
/// </summary>
internal interface IServiceScopeContextFactory
{
	IServiceScopeContext CreateContext();
}
