namespace VeltaZa.Backend.FileSystem.UseCase
{
	internal class SourceTasks
	{
		public required gh_eval_axl Source { get; init; }

		public gh_eval_bev FetchTask { get; init; }

		public gh_eval_bev IndexTask { get; init; }
	}
}
