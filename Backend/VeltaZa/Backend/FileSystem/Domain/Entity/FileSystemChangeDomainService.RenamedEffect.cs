/*
 * Applies a rename change to every entry under a directory. Each file and folder found is passed
 * to SaveRenamedEffectAsync, and all of those calls share one list of model and mapping pairs.
 * That list is saved in a single call at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.FileSystem.Domain.Entity;

internal partial class FileSystemChangeDomainService : IDisposable
{
    public async Task<int> SaveAllRenamedEffectAsync(ChangeEntity changeEntity, SqlContext sql, DirectoryInfo fileSystemInfo, SearchOption searchOption)
    {
        // Only rename changes are accepted; any other change type fails this assertion.
        Assertion.Assert(changeEntity.ChangeType is FileSystemChangeType.Renamed);
        var startIndex = 0;
        var query = fileEsModelRepository.GetWhenRecursion(lambdaBuilder.And<FileEsModel>(), fileSystemInfo.FullName);
        var fileSystemInfos = fileSystemInfo.EnumerateFileSystemInfos("*", searchOption);
        // The count picks the path. If stored models exist under this path, entries go through
        // Buffer in batches of 200; if none exist, entries are walked one by one.
        var count = query.Count();

        var list = new List<(FileEsModel, AssetMapping)>(200);
        if (count != 0)
        {
            // 遍历缓冲
            await foreach (var _ in fileSystemInfos.AsQueryable()
                               .Buffer(async infos =>
                               {
                                   // The await foreach body is empty, so iterating the buffered
                                   // sequence is what runs this callback and its saves.
                                   foreach (var info in infos)
                                   {
                                       await SaveRenamedEffectAsync(changeEntity, info, list, sql);
                                       startIndex++;
                                   }

                                   return infos;
                               }, 200))
            {
            }
        }
        else
        {
            foreach (var info in fileSystemInfos)
            {
                await SaveRenamedEffectAsync(changeEntity, info, list, sql);
                startIndex++;
            }
        }

        if (list.Count > 0)
        {
            await SaveRenamedMappingsAsync(list);
        }

        // The result counts entries passed to SaveRenamedEffectAsync, not pairs saved.
        return startIndex;
    }
}
