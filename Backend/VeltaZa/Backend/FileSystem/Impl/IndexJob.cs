using System;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A started index job.</summary>
internal class IndexJob
{
    private readonly IndexStartInfo _startInfo;

    public IndexJob(IndexStartInfo startInfo)
    {
        _startInfo = startInfo;
    }

    public Guid Id { get; } = Guid.NewGuid();

    public IndexStartInfo GetStartInfo() => _startInfo;
}
