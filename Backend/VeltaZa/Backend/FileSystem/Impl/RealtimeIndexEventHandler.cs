using Disruptor;
using Lucene.Net.Index;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A worker of the realtime index ring: writes each event's payload.</summary>
internal class RealtimeIndexEventHandler : IWorkHandler<RealtimeIndexEvent>
{
    private readonly IndexWriteCoordinator _coordinator;
    private readonly IndexWriter _writer;

    public RealtimeIndexEventHandler(IndexWriteCoordinator coordinator, IndexWriter writer)
    {
        _coordinator = coordinator;
        _writer = writer;
    }

    public void OnEvent(RealtimeIndexEvent evt) => _coordinator.Write(_writer, evt.Payload);
}
