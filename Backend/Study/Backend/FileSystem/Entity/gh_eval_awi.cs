#if DEBUG
#pragma warning disable
// ReSharper disable all
#else
#pragma warning disable
#endif
using Collections.Pooled;
using Priravio.Diagnostics;
using Study.Backend.FileSystem.Contracts.FileSystem.AppService;
using Study.Backend.FileSystem.Contracts.FileSystem.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Study.Backend.FileSystem.Entity;

internal partial class FileSystemChangeDomainService : IDisposable
{
  /// <summary>
  /// 保存目录下所有新建或修改的文件系统条目。
  /// 数据库中尚无条目时逐个处理，否则分批处理。
  /// </summary>
  private async Task<int> SaveAllCreatedOrModifiedEffectAsync(
    FileSystemViewChange<int> changeEntity, FileSystemViewContext context, DirectoryInfo directory, SearchOption searchOption)
  {
    Assertion.Assert(changeEntity.ChangeType is FileSystemChangeType.Created or FileSystemChangeType.Modified);
    var count = 0;

    // 获取数据库中现有的文件系统条目
    var existing = _fileSystemQueries.WhereUnderPath(_repository.Query<FileSystemEntity>(), directory.FullName);

    // 获取当前目录的所有文件系统条目（延迟加载）
    var entries = directory.EnumerateFileSystemInfos("*", searchOption);

    // 获取操作条目总数，用于进度计算
    var total = existing.Count();

    if (total == 0)
    {
      var results = new List<(FileSystemEntity? Entity, FileSystemViewResult Result)>(200);

      foreach (var entry in entries)
      {
        await nProcessFileSystemEntryAsync(changeEntity, entry, results, context);
        count++;

        // 定期发送进度更新（每 1000 条）
        if (count % 1000 == 0)
        {
          nProcessAndTrySendProgress(changeEntity, count);
        }
      }

      return count;
    }

    if (total > 1000)
    {
      nReportLargeDirectory(changeEntity, total);
    }

    var batchResults = new PooledList<(FileSystemEntity? Entity, FileSystemViewResult Result)>(100);
    var batches = FileSystemInfoBatching.ProcessInBatchesAsync(entries.AsQueryable(), async batch =>
    {
      foreach (var entry in batch)
      {
        await nProcessFileSystemEntryAsync(changeEntity, entry, batchResults, context);
        count++;
      }

      nProcessAndTrySendProgress(changeEntity, count, total);
      return batch;
    }, 100);

    await foreach (var _ in batches)
    {
    }

    return count;
  }
}
