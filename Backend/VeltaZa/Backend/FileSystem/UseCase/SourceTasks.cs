/*
 * Groups a required file system source with its fetch and index background task items.
 */
using VeltaZa.CoApp.BackgroundTask;

namespace VeltaZa.Backend.FileSystem.UseCase
{
	internal class SourceTasks
	{
		public required FileSystemSource Source { get; init; }

		public BackgroundTaskItem FetchTask { get; init; }

		public BackgroundTaskItem IndexTask { get; init; }
	}
}
