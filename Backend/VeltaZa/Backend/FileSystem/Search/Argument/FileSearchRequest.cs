/*
 * Input to FileSearchUseCase.Execute, which substitutes defaults when Query or TimeRange is null.
 */
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	internal class FileSearchRequest
	{
		public int Count { get; set; }

		public string Query { get; set; }

		public SearchTimeRange? TimeRange { get; set; }
	}
}
