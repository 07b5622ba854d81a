// Build-wide aliases of 041's background-task app service: the task identity and name its files use
// are the task identifier and name of part 020.
global using BackgroundTaskInfo = VeltaZa.Core.TaskIdentifier;
global using BackgroundTaskName = VeltaZa.Core.TaskName;
