/*
 * Supplies background jobs that remove duplicate data: a one-shot pass over file records and a
 * recurring pass over search index documents. GetTasksAsync decides which jobs exist, and each job
 * resolves its service from the job context when it runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Impl;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// 索引维护后台任务：删除重复记录、删除重复索引文档
/// </summary>
internal class IndexMaintenanceJobs : JobProviderBase
{
    public async IAsyncEnumerable<JobDefinition> GetTasksAsync(JobHost host, JobOptions options)
    {
        // The record cleanup is skipped in standalone mode, while the index cleanup is yielded in
        // every case.
        if (!RuntimeSwitches.IsStandalone())
            yield return DeleteDuplicateRecordJob();

        yield return DeleteDuplicateIndexDocumentJob();
    }

    /// <summary>
    /// 删除重复记录（执行一次）
    /// </summary>
    private JobDefinition<int> DeleteDuplicateRecordJob()
    {
        return new JobDefinition<int>(
            JobInfo.Create("DeleteDuplicateRecord")
                .WithDisplayName(LocalText.Of("DeleteDuplicateRecord"))
                .Schedule()
                .Build(),
            async context =>
            {
                await ServiceLocator.Get<FileRecordService>(context.Services)
                    .DeleteDuplicateRecordsAsync(context.Job.CancellationToken);
                // The integer result carries no data; zero only marks completion.
                return 0;
            });
    }

    /// <summary>
    /// 删除重复索引文档（启动后延迟一分钟，之后每两小时执行一次）
    /// </summary>
    private JobDefinition<int> DeleteDuplicateIndexDocumentJob()
    {
        return new JobDefinition<int>(
            JobInfo.Create("DeleteDuplicateIndexDocument")
                .WithDisplayName(LocalText.Of("删除重复索引文档"))
                .Schedule()
                .Build(),
            async context =>
            {
                // Both waits take the stopping token, so a shutdown cancels the wait with an
                // exception instead of sitting it out.
                await Task.Delay(TimeSpan.FromSeconds(60L), context.StoppingToken);

                var indexService = ServiceLocator.Get<LuceneIndexService>(context.Services);
                // Stopping is checked once per pass, after each two-hour wait.
                while (!context.Job.IsStopping)
                {
                    // Only the deleted count is used, and it is logged only when above zero.
                    var (deleted, _) = indexService.DeleteDuplicateDocuments();
                    if (deleted > 0)
                        context.Job.Log($"删除重复索引文档：{deleted}个", null, null, false);

                    await Task.Delay(TimeSpan.FromHours(2), context.StoppingToken);
                }

                return 0;
            });
    }
}
