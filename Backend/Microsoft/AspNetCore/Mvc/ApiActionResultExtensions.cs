namespace Microsoft.AspNetCore.Mvc
{
	public static class ApiActionResultExtensions
	{
		/// <summary>
		/// The result as the <see cref="IActionResult"/> an action returns (it writes itself as JSON).
		/// </summary>
		public static IActionResult ToActionResult<T>(this ApiActionResult<T> result)
		{
			return result;
		}
	}
}
