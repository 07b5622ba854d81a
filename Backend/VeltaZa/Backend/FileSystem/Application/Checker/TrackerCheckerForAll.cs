using VeltaZa.Backend.Event.Apis;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem.Application.Checker;

/// <summary>
/// This checker is built for AutoScan and source/Track StartScan to operate. We will load all sources and do the scan
/// twice for all of the source. 
/// </summary>
/// <param name="appState">application state</param>
/// <param name="sources">do not have change items</param>
/// <param name="tasks">tasks to operate</param>
/// <param name="tuples">file-watcher with scan options</param>
/// <param name="logger">log</param>
/// <param name="fileEventBus">file event bus</param>
public class TrackerCheckerForAll(
    IApplicationState appState,
    IReadOnlyCollection<ISourceStatusWithFileWatcher> sources,
    IReadOnlyCollection<ISourceStatusWithFileWatcher> tasks,
    IReadOnlyCollection<(IFileWatcher watcher, IMainFileScanOption of)> tuples,
    ILogger logger,
    IFileEventBus fileEventBus) : TrackerChecker(appState, sources, tasks, tuples, logger, fileEventBus)
{

}
