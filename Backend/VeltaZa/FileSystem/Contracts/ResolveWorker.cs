namespace VeltaZa.FileSystem.Contracts;

/// <summary>A resolve worker: its index among the workers of a batch (the predictor slot it uses).</summary>
internal sealed record ResolveWorker(int Index);
