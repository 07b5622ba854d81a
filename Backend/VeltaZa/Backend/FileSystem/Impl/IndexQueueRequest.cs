namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A request to the index queue: flush and commit what was written, for a reason.</summary>
internal record IndexQueueRequest(string Reason);
