namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	/// <summary>
	/// The base of the search arguments that name a file by its path (SearchArgument).
	/// </summary>
	internal abstract class SearchArgument
	{
	}
}
