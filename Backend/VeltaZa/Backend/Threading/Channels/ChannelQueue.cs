using Microsoft.Extensions.Logging;
using Priravio.Diagnostics;
using System.Diagnostics;
using System.Threading.Channels;


namespace VeltaZa.Backend.Threading.Channels {

    /// <summary>
    /// <see cref="Channel{T}"/> queue consumer
    /// </summary>
    /// <typeparam name="T0">queue element type</typeparam>
    /// <typeparam name="T1">user service type for queue consumer</typeparam>
    /// <remarks>
    /// https://learn.microsoft.com/en-us/dotnet/core/extensions/channels
    /// https://github.com/dotnet/runtime/wiki/System.Threading.Channels
    /// </remarks>
    [DebuggerDisplay( "Status = {Status}, PendingCount = {PendingCount}, WorkerCount = {Workers.Length}" )]
    internal class ChannelQueue<T0, T1> : IDisposable where T1 : IChannelQueueService {

        /// <summary>
        /// builder the initial partitioner was created from
        /// </summary>
        private IChannelQueueBuilder<T1> _partitionerBuilder;

        /// <summary>
        /// current partitioner (partitions, workers and worker tasks)
        /// </summary>
        private ChannelQueuePartitioner<T0, T1> _partitioner;

        /// <summary>
        /// <see cref="Queue"/> property value
        /// </summary>
        private readonly Channel<T0> _queue;

        /// <summary>
        /// queue options
        /// </summary>
        private readonly ChannelQueueOptions _channelOptions;

        /// <summary>
        /// queue work thread punctuate cooperative cancel token
        /// </summary>
        private readonly CancellationToken _shutdownToken;

        /// <summary>
        /// receives the messages whose consumption failed
        /// </summary>
        private readonly Action<ChannelQueueConsumeMessageException<T0>>? _messageHandler;

        /// <summary>
        /// CancellationTokenSource on top of  <see cref="_shutdownToken"/>
        /// Simplifies management of the shutdown operation
        /// </summary>
        private readonly CancellationTokenSource _shutdownTokenSource;

        /// <summary>
        /// CancellationTokenSource on top of  <see cref="_shutdownTokenSource"/>
        /// Simplifies management of the stop operation for a thread running within a worker task
        /// </summary>
        private CancellationTokenSource? _stopTokenSource;

        /// <summary>
        /// <see cref="Status"/> property value
        /// </summary>
        private QueueStatus _status;

        /// <summary>
        /// message consumer delegate the workers were last started with
        /// </summary>
        private Func<T0, T1, CancellationToken, Task>? _registerConsumer;

        /// <summary>
        /// message consumer delegate registered by <see cref="StartAsync(Func{T0, T1, CancellationToken, Task})"/>
        /// </summary>
        private Func<T0, T1, CancellationToken, Task>? _consumerHandler;

        /// <summary>
        /// stop operation in progress
        /// </summary>
        private ChannelQueueStopping<T0, T1>? _stopping;

        /// <summary>
        /// Marker variable: true -> Multi-purpose multiplexing
        /// </summary>
        private const bool _manyToManyConsume = false;

        /// <summary>
        /// Mark variables: true -> Redundant send operations does not require synchronisation
        /// </summary>
        public const bool OverWriteOperation = true;

        /// <summary>
        /// partition set of the current partitioner
        /// </summary>
        public ChannelQueuePartitionSet<T1> PartitionSet {
            get { return _partitioner.PartitionSet; }
        }

        /// <summary>
        /// message queue
        /// </summary>
        public Channel<T0> Queue {
            get { return _queue; }
        }

        /// <summary>
        /// workers of the current partitioner
        /// </summary>
        public ChannelQueueWorker<T0, T1>[] Workers {
            get { return _partitioner.Workers; }
        }

        /// <summary>
        /// Count property value
        /// </summary>
        public int PendingCount {
            get { return _queue.Reader.Count; }
        }

        /// <summary>
        /// Complete method implementation for allocation of message queue support class instance
        /// </summary>
        /// <param name="channelOptions">queue option</param>
        /// <param name="partitionerBuilder">message queue consume support</param>
        /// <param name="stopToken">Stop operation maintenance 
        /// <see cref="CancellationToken"/>
        /// </param>
        /// <param name="messageHandler">receives the messages whose consumption failed</param>
        public ChannelQueue( ChannelQueueOptions channelOptions, IChannelQueueBuilder<T1> partitionerBuilder, CancellationToken stopToken, Action<ChannelQueueConsumeMessageException<T0>>? messageHandler = null ) {
            _partitionerBuilder = partitionerBuilder;

            var partitioner = CreatePartitioner( partitionerBuilder );
            Assertion.Assert( partitioner.Partitions.Length == partitionerBuilder.ConcurrentCount );
            _partitioner = partitioner;

            if( channelOptions.Capacity > 0 ) {
                _queue = Channel.CreateBounded<T0>( new BoundedChannelOptions( channelOptions.Capacity ) {
                    SingleWriter = channelOptions.SingleProducer,
                    SingleReader = _manyToManyConsume,
                    AllowSynchronousContinuations = channelOptions.AllowSynchronousContinuations,
                    FullMode = channelOptions.FullMode
                } );
            } else {
                _queue = Channel.CreateUnbounded<T0>( new UnboundedChannelOptions {
                    SingleWriter = channelOptions.SingleProducer,
                    SingleReader = _manyToManyConsume,
                    AllowSynchronousContinuations = channelOptions.AllowSynchronousContinuations
                } );
            }

            _ = partitioner.Partitions;
            _channelOptions = channelOptions;
            _shutdownToken = stopToken;
            _messageHandler = messageHandler;
            _shutdownTokenSource = CancellationTokenSource.CreateLinkedTokenSource( stopToken );
        }

        /// <summary>
        /// Instantiate message consumer partitioner
        /// </summary>
        /// <param name="partitionerBuilder">message consumer builder</param>
        /// <returns>
        /// <see cref="ChannelQueuePartitioner{T0, T1}"/> new instance
        /// </returns>
        private static ChannelQueuePartitioner<T0, T1> CreatePartitioner( IChannelQueueBuilder<T1> partitionerBuilder ) {
            return new ChannelQueuePartitioner<T0, T1>( new ChannelQueuePartitionSet<T1>( partitionerBuilder.ConcurrentCount, partitionerBuilder.ServiceFactory, partitionerBuilder.BatchSize ) );
        }

        /// <summary>
        /// Reads all pending messages and writes them back to the queue
        /// </summary>
        /// <returns>
        /// <see cref="ValueTask{TResult}"/> TResult is the pending messages, null when the queue is empty
        /// </returns>
        public async ValueTask<List<T0>?> SnapshotAsync() {
            if( PendingCount <= 0 )
                return null;

            if( Debugger.IsAttached )
                Debugger.Break();

            var list = new List<T0>();
            while( _queue.Reader.TryRead( out var entry ) )
                list.Add( entry );
            foreach( var item in list ) {
                await _queue.Writer.WriteAsync( item );
            }
            return list;
        }

        /// <summary>
        /// 开始异步启动队列处理线程
        /// </summary>
        /// <param name="consumerHandler">message consumer delegate</param>
        /// <returns>
        /// <see cref="Task"/> array
        /// </returns>
        public Task<T0>[] StartAsync( Func<T0, T1, CancellationToken, Task> consumerHandler ) {
            _consumerHandler = consumerHandler;
            return StartCoreAsync( _queue, consumerHandler, false, null );
        }

        /// <summary>
        /// 重新开始异步启动队列处理线程
        /// </summary>
        /// <param name="partitionerBuilder">builder of the new partitioner</param>
        /// <returns>
        /// <see cref="Task"/> array
        /// </returns>
        public Task<T0>[] ReStartAsync( IChannelQueueBuilder<T1> partitionerBuilder ) {
            Assertion.Assert( _consumerHandler != null );

            var pendingCount = PendingCount;
            var newPartitioner = CreatePartitioner( partitionerBuilder );

            var array = ReStartAsync( _consumerHandler!, newPartitioner );
            Assertion.Assert( PendingCount == pendingCount );

            return array;
        }

        /// <summary>
        /// Restart queue processing threads with a new partitioner
        /// </summary>
        /// <param name="consumerHandler">message consumer delegate</param>
        /// <param name="newPartitioner">message consumer</param>
        /// <returns>
        /// <see cref="Task"/> array
        /// </returns>
        private Task<T0>[] ReStartAsync( Func<T0, T1, CancellationToken, Task> consumerHandler, ChannelQueuePartitioner<T0, T1> newPartitioner ) {
            Assertion.Assert( newPartitioner != null );

            return StartCoreAsync( _queue, consumerHandler, true, newPartitioner );
        }

        /// <summary>
        /// Master operation
        /// </summary>
        /// <param name="queue">message queue</param>
        /// <param name="consumerHandler">message consumer delegate</param>
        /// <param name="synchronized">
        /// 1. True == ReStart
        /// 2. False == first start
        /// </param>
        /// <param name="newPartitioner">
        /// partitioner replacing the current one, null keeps the current one
        /// </param>
        /// <returns>
        /// <see cref="Task"/> array
        /// </returns>
        private Task<T0>[] StartCoreAsync( Channel<T0> queue, Func<T0, T1, CancellationToken, Task> consumerHandler, bool synchronized, ChannelQueuePartitioner<T0, T1>? newPartitioner = null ) {
            _registerConsumer = consumerHandler;

            Assertion.Assert( _status is QueueStatus.Created or QueueStatus.Stopped );
            if( newPartitioner != null )
                Assertion.Assert( newPartitioner != _partitioner );

            _status = QueueStatus.Running;
            _stopTokenSource = CancellationTokenSource.CreateLinkedTokenSource( _shutdownTokenSource.Token );
            var oldPartitioner = _partitioner;

            var partitioner = newPartitioner ?? oldPartitioner;
            var stopToken = _stopTokenSource.Token;

            for( int count = 0; count < partitioner.Partitions.Length; count++ ) {
                var partition = partitioner.Partitions[count];
                if( synchronized && newPartitioner == null )
                    partition.Reset();

                var task = StartWorker( queue, consumerHandler, partition, stopToken, count );
                partitioner.Tasks[count] = task;
                partitioner.Workers[count] = new ChannelQueueWorker<T0, T1>( task, partition );
            }

            if( newPartitioner != null ) {
                Assertion.Assert( newPartitioner != oldPartitioner );
                _partitioner = newPartitioner;
            }

            return partitioner.Tasks;
        }

        /// <summary>
        /// thread pool launch task return sequence
        /// </summary>
        /// <param name="queue">message queue</param>
        /// <param name="consumerHandler">message consumer delegate</param>
        /// <param name="partition">Low coupling message queue consumption support</param>
        /// <param name="stopToken">Stop operation maintenance <see cref="CancellationToken"/> </param>
        /// <param name="index">Bucket number</param>
        /// <returns>
        /// <see cref="Task"/>
        /// </returns>
        private Task<T0> StartWorker( Channel<T0> queue,
            Func<T0, T1, CancellationToken, Task> consumerHandler,
            ChannelQueuePartition<T1> partition, CancellationToken stopToken, int index ) {
            return Task.Run( () => ConsumeAsync( queue, consumerHandler, partition, stopToken ), stopToken );
        }

        /// <summary>
        /// Begin the stop operation of the running workers
        /// </summary>
        /// <param name="timeoutTokenSource">ends the wait for the workers</param>
        /// <returns>
        /// <see cref="ChannelQueueStopping{T0, T1}"/> stop operation in progress
        /// </returns>
        public ChannelQueueStopping<T0, T1> BeginStop( CancellationTokenSource timeoutTokenSource ) {
            var consumerStopTokenSource = _stopTokenSource;
            Assertion.Assert( _channelOptions.SingleProducer, "Stop operation Only support SingleProducer" );
            Assertion.Assert( _status is QueueStatus.Running, $"Can't BeginStop queue, invalid queue status '{_status}'" );
            Assertion.Assert( consumerStopTokenSource != null );
            Assertion.Assert( _stopping == null );

            var partitioner = _partitioner;
            var tasks = partitioner.Tasks;
            var workers = partitioner.Workers;
            var queue = _queue;

            _status = QueueStatus.Stopping;
            var pendingCount = queue.Reader.Count;
            var stopHandle = new ChannelQueueStopHandle<T0>( consumerStopTokenSource!, timeoutTokenSource );
            var stopTask = StopCoreAsync( queue, tasks, pendingCount, stopHandle );

            return _stopping = new ChannelQueueStopping<T0, T1>( partitioner, stopHandle, stopTask, workers, tasks.ToArray(), pendingCount );
        }

        /// <summary>
        /// Complete the stop operation begun by <see cref="BeginStop"/>
        /// </summary>
        /// <param name="stopping">stop operation in progress</param>
        /// <returns>
        /// stop state of every worker
        /// </returns>
        public ChannelQueueWorkerStop<T0, T1>[] FinishStop( ChannelQueueStopping<T0, T1> stopping ) {
            Assertion.Assert( _status is QueueStatus.Stopping, $"Can't EndStop queue, invalid queue status '{_status}'" );
            Assertion.Assert( _stopping != null && _stopping == stopping );
            Assertion.Assert( _stopTokenSource == stopping.StopHandle.StopTokenSource );
            Assertion.Assert( stopping.StopHandle.IsStopRequested );
            Assertion.Assert( stopping.StopHandle.IsTimeout || stopping.StopTask.IsCompleted );

            _status = QueueStatus.Stopped;
            _stopping = null;
            _stopTokenSource = null;

            var workers = stopping.Workers;
            var info = new ChannelQueueWorkerStop<T0, T1>[workers.Length];

            for( int i = 0; i < info.Length; i++ ) {
                var worker = workers[i];
                var stop = new ChannelQueueWorkerStop<T0, T1>( worker, worker.Task.IsCompleted
                    ? ChannelQueueWorkerStopState.Completed
                    : ChannelQueueWorkerStopState.Pending );
                info[i] = stop;

                switch( stop.State ) {
                    case ChannelQueueWorkerStopState.Completed:
                        break;
                    case ChannelQueueWorkerStopState.Pending:
                        worker.Detach();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return info;
        }

        /// <summary>
        /// Wait for the pending messages and the worker tasks
        /// </summary>
        /// <param name="queue">message queue</param>
        /// <param name="workerTasks">Each asynchronous task is returned in sequence</param>
        /// <param name="pendingCount">pending message count when the stop began</param>
        /// <param name="stopHandle">control structure</param>
        /// <returns>
        /// <see cref="Task"/>array
        /// </returns>
        private async Task<T0[]> StopCoreAsync( Channel<T0> queue, Task<T0>[] workerTasks, int pendingCount,
            ChannelQueueStopHandle<T0> stopHandle ) {
            while( pendingCount > 0 && queue.Reader.Count > 0 && !stopHandle.TimeoutTokenSource.IsCancellationRequested ) {
                using var waitTimeout = new CancellationTokenSource( TimeSpan.FromSeconds( 5 ) );
                try {
                    await queue.Reader.WaitToReadAsync( waitTimeout.Token );
                } catch( Exception ex ) when( ExceptionFilter.IsCancellation( ex ) ) {
                    continue;
                }
            }

            stopHandle.IsTimeout = false;
            var stopTask = Task.WhenAll<T0>( workerTasks );

            // Wait for all task returns to complete, or for the timeout
            await Task.WhenAny( stopTask, Task.Delay( Timeout.InfiniteTimeSpan, stopHandle.TimeoutTokenSource.Token ) );

            var remainingCount = queue.Reader.Count;
            stopHandle.Complete( new ChannelQueueStopResult<T0>( stopTask, workerTasks, remainingCount ) );

            return await stopTask;
        }

        public async Task<T0[]> ShutdownAsync() {
            Assertion.Assert( _status is QueueStatus.Running or QueueStatus.Stopped && !_shutdownTokenSource.IsCancellationRequested, "Can't stop queue, invalid queue status" );
            Assertion.Assert( _partitioner.Tasks != null );

            var queue = _queue;
            var running = _status is QueueStatus.Running;

            // We're done writing
            queue.Writer.Complete();

            _status = QueueStatus.Shutdown;

            // wait until the queue is fully processed
            if( running && queue.Reader.Count > 0 )
                await queue.Reader.Completion;

            _shutdownTokenSource.Cancel();

            return await Task.WhenAll<T0>( _partitioner.Tasks! );
        }

        /// <summary>
        /// Consume the messages of one partition, then complete the partition
        /// </summary>
        /// <param name="queue">message queue</param>
        /// <param name="consumerHandler">message consumer delegate</param>
        /// <param name="partition">Low coupling message queue consumption support</param>
        /// <param name="stopToken">Stop operation maintenance <see cref="CancellationToken"/> </param>
        /// <returns>
        /// last consumed message
        /// </returns>
        private async Task<T0> ConsumeAsync( Channel<T0> queue,
            Func<T0, T1, CancellationToken, Task> consumerHandler,
            ChannelQueuePartition<T1> partition, CancellationToken stopToken ) {
            var result = await ConsumeCoreAsync( queue, consumerHandler, partition, stopToken );
            await partition.CompleteAsync();
            return result;
        }

        /// <summary>
        /// Start the thread for each thread partition to work
        /// </summary>
        /// <param name="queue">message queue</param>
        /// <param name="consumerHandler">message consumer delegate</param>
        /// <param name="partition">Low coupling message queue consumption support</param>
        /// <param name="stopToken">Stop operation maintenance <see cref="CancellationToken"/> </param>
        /// <returns>
        /// last consumed message
        /// </returns>
        private async Task<T0> ConsumeCoreAsync( Channel<T0> queue,
            Func<T0, T1, CancellationToken, Task> consumerHandler,
            ChannelQueuePartition<T1> partition, CancellationToken stopToken ) {
            IAsyncEnumerator<T0> enumerator;
            try {
                enumerator = queue.Reader.ReadAllAsync( stopToken ).GetAsyncEnumerator( stopToken );
            } catch( Exception ex ) when( ExceptionFilter.IsCancellation( ex ) ) {
                return default!;
            }

            T1? consumer = partition.Service;
            T0 tmp = default!;

            while( !stopToken.IsCancellationRequested ) {
                try {
                    if( !await enumerator.MoveNextAsync() )
                        return tmp;
                } catch( Exception ex ) when( ExceptionFilter.IsCancellation( ex ) ) {
                    return tmp;
                }

                T0 message = enumerator.Current;
                Assertion.Assert( message != null );

                tmp = message;
                try {
                    await consumerHandler( message, consumer!, stopToken );
                } catch( ChannelQueueConsumeMessageException ) {
                    return tmp;
                } catch( Exception ex ) when( ExceptionFilter.IsCancellation( ex ) ) {
                    return tmp;
                } catch( Exception ex ) {
                    if( _messageHandler != null ) {
                        ChannelQueueConsumeMessageException<T0> error;
                        if( ex is AggregateException aggregate ) {
                            error = aggregate.InnerExceptions.Count == 1
                                ? new ChannelQueueConsumeMessageException<T0>( message, ex.Message, aggregate.InnerExceptions[0] )
                                : new ChannelQueueConsumeMessageException<T0>( message, ex.Message, aggregate.InnerExceptions.ToArray() );
                        } else {
                            error = new ChannelQueueConsumeMessageException<T0>( message, ex.Message, ex );
                        }
                        _messageHandler( error );
                    }
                }
            }

            return tmp;
        }

        /// <summary>
        /// send queue message item
        /// </summary>
        /// <param name="payload">The type of the data to be written to the channel.</param>
        /// <returns>
        /// A <see cref="ValueTask"/> that will complete when the data has been written
        /// </returns>
        public ValueTask WriteAsync( T0 payload ) {
            Assertion.Assert( _status is QueueStatus.Running );
            return _queue.Writer.WriteAsync( payload, _shutdownTokenSource.Token );
        }

        /// <summary>
        /// send queue message item (cancellable)
        /// </summary>
        /// <param name="payload">The type of the data to be written to the channel.</param>
        /// <param name="cancellationToken">control structure</param>
        /// <returns>
        /// A <see cref="ValueTask"/> that will complete when the data has been written
        /// </returns>
        public async ValueTask WriteAsync( T0 payload, CancellationToken cancellationToken ) {
            await _queue.Writer.WriteAsync( payload, cancellationToken );
        }

        /// <summary>
        /// saturation state of the partition set
        /// </summary>
        public bool IsSaturated() {
            return PartitionSet.IsSaturated;
        }

        /// <summary>
        /// <see cref="_status"/> property value
        /// </summary>
        public QueueStatus Status {
            get { return _status; }
        }

        /// <summary>
        /// true when the workers are stopped or their stop was requested
        /// </summary>
        public bool IsStopped {
            get {
                if( _status == QueueStatus.Stopped )
                    return true;
                if( _stopTokenSource == null )
                    return true;
                return _stopTokenSource.IsCancellationRequested;
            }
        }

        /// <summary>
        /// true when the queue is shut down or its shutdown was requested
        /// </summary>
        public bool IsShutdown {
            get {
                if( _status != QueueStatus.Shutdown )
                    return _shutdownTokenSource.IsCancellationRequested;
                return true;
            }
        }

        public void Dispose() {
            _shutdownTokenSource?.Dispose();
            PartitionSet.Dispose();
        }
    }
}
