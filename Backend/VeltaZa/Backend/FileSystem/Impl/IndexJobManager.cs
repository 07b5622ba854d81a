using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The index jobs started, by id.</summary>
internal class IndexJobManager
{
    private readonly ConcurrentDictionary<Guid, IndexJob> _jobs = new();

    public Task<IndexJob> StartJobAsync(IndexStartInfo startInfo)
    {
        if (startInfo == null)
        {
            throw new ArgumentNullException(nameof(startInfo));
        }

        var job = new IndexJob(startInfo);
        _jobs[job.Id] = job;
        return Task.FromResult(job);
    }
}
