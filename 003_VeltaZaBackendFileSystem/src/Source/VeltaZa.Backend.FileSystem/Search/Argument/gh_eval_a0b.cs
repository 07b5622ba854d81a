namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	internal class FileSearchRequest
	{
		public int Count { get; set; }

		public string Query { get; set; }

		public gh_eval_jr? TimeRange { get; set; }
	}
}
