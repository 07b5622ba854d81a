/*
 * Keeps one RequestStateHolder, set in the constructor, and returns that same instance from
 * GetHolder on every call.
 */
namespace VeltaZa.Backend.Startup
{
	internal class RequestStateProvider
	{
		// Fields
		private RequestStateHolder holder;

		// Constructors
		public RequestStateProvider(RequestStateHolder value)
		{
			holder = value;
		}

		// Methods
		public RequestStateHolder GetHolder()
		{
			return holder;
		}
	}
}
