/*
 * Wraps a RequestState in a settable property, so all code sharing one holder sees any later
 * replacement of the state.
 */
using Npgsql;

namespace VeltaZa.Backend.Startup
{
	internal class RequestStateHolder
	{
		// Constructors
		public RequestStateHolder(RequestState value)
		{
			State = value;
		}

		// Properties
		public RequestState State { get; set; }
	}
}
