namespace gh;

internal interface ITaskState
{
    string Id { get; }

    int? TotalCount { get; }

    int? RemainCount { get; }

    int DoneCount { get; }

    int FailCount { get; }

    int IgnoreCount { get; }

    int ProcessingDoneCount { get; }

    int ProcessingFailCount { get; }
}
