/*
 * Adds a directory as an indexed source after a chain of guards: IsExcluded, the directory
 * validator, a case-insensitive duplicate check against the SourceState held in store, every
 * registered checker, and a check that no existing source lies beneath it. Once the guards pass,
 * it clears the index directory, then sends the filters and saves the source inside one
 * ReadCommitted transaction. After the commit it schedules and starts a fetch job and an index
 * job. If anything fails after the filters start being sent, each filter already sent is removed
 * through the mediator before the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.FileSystem.Contracts;
using Priravio.ErrorHandling;

namespace VeltaZa.Backend.FileSystem;

internal partial class SourceManager
{
    public async Task<AddSourceResult> AddSourceAsync(AddSourceCommand command, IOperationContext context)
    {
        var session = context.GetUnitOfWork().GetSession();
        var entity = command.ToEntity();
        var source = command.GetSource();

        if (IsExcluded(entity))
            throw ErrorTracking.Track(new BusinessException("文件夹 " + entity.Directory + " 在排除列表中，请从排除列表移走后再添加！"));

        directoryValidator.Validate(entity, entity.Directory);

        if (((IStateStore<SourceState>)store).GetState().Sources
            .Any(s => string.Equals(s.Directory, command.GetSource().Directory, StringComparison.OrdinalIgnoreCase)))
            throw ErrorTracking.Track(new BusinessException("文件夹 " + command.GetSource().Directory + " 已被编入索引，不能重复操作"));

        await RemoveStaleEntriesAsync(entity);

        // A null checkers collection skips the checker step entirely.
        if (checkers is not null)
        {
            foreach (var checker in checkers)
            {
                try
                {
                    await checker.CheckAdd(SourceCheckRequest.From(command));
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Could not add source, Checker rejected {Message}", ex.Message);
                    // A checker failure is logged and rethrown as an InvalidOperationException
                    // carrying the checker's message, not as a tracked BusinessException.
                    throw new InvalidOperationException("无法添加索引：" + ex.Message);
                }
            }
        }

        // This matches existing sources at or beneath the new directory. With source "C:\Data",
        // the entry "C:\Data\Docs" matches because the character at index 7 is '\'. "C:\Database"
        // does not match, because index 7 holds 'b'.
        var subDirectories = ((IStateStore<SourceState>)store).GetState().Sources
            .Where(s => s.Directory is not null && source.Directory is not null &&
                        s.Directory.StartsWith(source.Directory, StringComparison.OrdinalIgnoreCase) &&
                        (s.Directory.Length == source.Directory.Length ||
                         source.Directory.EndsWith('\\') || source.Directory.EndsWith('/') ||
                         s.Directory[source.Directory.Length] is '\\' or '/'))
            .ToArray();
        if (subDirectories.Length != 0)
        {
            var directories = subDirectories.Select(s => s.Directory).ToArray();
            throw ErrorTracking.Track(new BusinessException("此文件夹下的子文件夹已加入智能索引，需要先删除子文件夹\r\n" + string.Join("\r\n", directories) + "\r\n才可继续"));
        }

        // This runs outside the transaction below.
        await ClearIndexDirectoryAsync(entity.Directory, true);

        var addedFilters = new List<SourceFilterEntity>();
        try
        {
            using (var transaction = session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                var filters = command.GetFilters();
                if (filters is not null)
                {
                    foreach (var filter in filters)
                    {
                        // Each filter gets a fresh id as 32 hex digits without dashes ("N"
                        // format).
                        filter.Id = Guid.NewGuid().ToString("N");
                        await mediator.Send(new AddSourceFilterCommand { Filter = filter });
                        // A filter is recorded only after its send succeeds, so the catch block
                        // removes only filters that were actually sent.
                        addedFilters.Add(filter);
                    }
                }

                session.Save((object)command.GetSource());
                await ReduceAddSourceAsync(command);
                // Pending session changes are flushed before the commit.
                await session.FlushAsync(default);
                await transaction.CommitAsync(default);
            }

            logger.LogInformation("AddSourceAsync committed source {SourceId} Directory:{Directory} Status:{Status} FilterCount:{FilterCount}",
                entity.Id, entity.Directory, entity.Status, addedFilters.Count);

            // Jobs are scheduled and started only after the commit succeeds.
            var fetchTask = jobManager.Schedule(CreateFetchJob(entity, null));
            jobManager.Start(fetchTask);
            var indexTask = jobManager.Schedule(CreateIndexJob(entity, null));
            jobManager.Start(indexTask);

            return new AddSourceResult { Source = entity, FetchTask = fetchTask, IndexTask = indexTask };
        }
        catch (Exception)
        {
            foreach (var filter in addedFilters)
            {
                await mediator.Send(new RemoveSourceFilterCommand { Filter = filter });
            }
            throw;
        }
    }
}
