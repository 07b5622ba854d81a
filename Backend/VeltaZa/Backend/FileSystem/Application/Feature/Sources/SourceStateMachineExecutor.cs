/*
 * Nested executors that apply engine messages to a SourceState captured at construction.
 * InMemoryExecutor resets operating actions and copies reported statuses onto source operate
 * states, matched by name for a batch or by id for a single update. TempState stamps the last run
 * time when a scan starts. OperatorErrorHandler gives every callback of the database error handler
 * interface an empty body.
 */
using System.Collections.Immutable;
using System.Runtime.ExceptionServices;
using Priravio.Infrastructure.Disruptor;
using VeltaZa.Backend.FileSystem.Application.Feature.Sources.Messages;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts.SourceOperates;
using VeltaZa.Backend.FileSystem.Domain.Model;
using VeltaZa.Backend.FileSystem.Domain.Services;

namespace VeltaZa.Backend.FileSystem.Application.Feature.Sources;

public partial class SourceStateMachineExecutor
{
    private sealed class InMemoryExecutor(SourceState source) : IMemoryExecutor
    {
        public SourceState MemoryState => source;

        public void HandleSourceOperateStatusUpdateMessageEventEngineMessage(IReadOnlyCollection<SourceOperateStatus> status,
            ProcessingSequenceBarrier barrier,
            ILogger logger)
        {
            // Clears every operating action before matching, so states with no reported status
            // also end with a null action.
            foreach (var i in source.SourceOperateStates)
            {
                i.OperatingAction = null;
            }

            // ToDictionary throws if two statuses share a metadata name. For example, statuses for
            // A and B against states A and C update A, while C keeps its old status.
            var statuses = status.ToDictionary(x => x.MetaData.Name, x => x);

            foreach (var i in source.SourceOperateStates)
            {
                if (statuses.TryGetValue(i.SourceOperateDefine.Name, out var s))
                {
                    i.Status = s.Status;
                }
            }
        }

        public void UpdateTheStatusOfSourceOperate(SourceStateSourceOperateStateUpdateStatusEvent message)
        {
            // Matches the state's Id against the message's source Id. When no state matches, the
            // null-conditional leaves everything unchanged.
            source.SourceOperateStates.FirstOrDefault(x => x.Id == message.source.Id)?.Status = message.status;
        }
    }

    private class TempState(SourceState source) : IMemoryExecutor
    {
        public void HandleSourceStateFileScanSourceStartEventEngineMessage(SourceState sourceState,
            ProcessingSequenceBarrier barrier,
            ILogger logger)
        {
            // Takes the time from UtcNow on each call rather than from the message, and the
            // sourceState argument is not read.
            source.LastRunTime = DateTimeOffset.UtcNow;
        }

        public SourceState MemoryState => source;
    }

    private sealed class OperatorErrorHandler : IDbExecutorErrorHandler
    {
        public void HandleEventException(Exception ex, long sequence, ISourceStateDbExecuteEngineMessage? message)
        {
        }

        public void HandleOnStart()
        {
        }

        public void HandleOnShutdown()
        {
        }

        public void HandleReset()
        {
        }

        public void HandleOnTimeout(long sequence)
        {
        }
    }
}
