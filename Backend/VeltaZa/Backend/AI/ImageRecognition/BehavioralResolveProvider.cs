/*
 * Predicts image tags for indexed files whose extension is a known image type and stores them in
 * each file's artifact metadata as behavior tags. ResolveProviderRunAsync spreads a prepared batch
 * over a fixed number of workers, and ResolveVoluntaryAsync handles one file for a worker supplied
 * by the pipeline. Both paths go through ProcessFileAsync. ProcessFileAsync takes the pooled
 * predictor slot matching the worker index and calls PredictTagsAsync, which runs one or several
 * models. Each predictor is reset after its prediction. Any timing that the helper decides is
 * worth logging is written through LogTime.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Predictor.API;
using VeltaZa.Backend.AI.Predictor;
using VeltaZa.Backend.AI.Semantic.Tagging;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition
{
    internal class BehavioralResolveProvider<TPath> : ResolveProviderBase<IndexedFile, TPath>, IDisposable
    {
        private readonly ImageRecognitionResolveOptions _imageRecognitionOptions;
        private readonly ISemanticTagPredictor _semanticTagPredictor;
        private readonly IBehaviorService _behaviorService;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds one predictor descriptor per worker slot. Each descriptor is built with the
        /// Balanced batch strategy, and the pool is grown with EnsureSlotCount before any worker
        /// asks for its slot.
        /// </summary>
        private readonly ObjectPool<BehavioralPredictorDescriptor> _predictorPool;
        /// <summary>
        /// Membership decides whether a file is processed at all. Matching ignores case, so ".JPG"
        /// and ".jpg" both pass, but the dot is required.
        /// </summary>
        private readonly HashSet<string> _supportedExtensions;
        /// <summary>
        /// Fallback model list, used when the options give no model types.
        /// </summary>
        private readonly ImageModelType[] _defaultModelTypes;
        private IDisposable _eventRegistration;

        private static int _behavioralSourceId;

        public override string ResolveProviderName => "ImageRecognition";

        public override int ResolveProviderVersion => 100;

        private const IndexingBatchStrategy _batchStrategy = IndexingBatchStrategy.Balanced;

        private const bool _verboseTagLogging = false;

        private const bool _verboseScoreLogging = false;

        private int _partitionerReset;

        public BehavioralResolveProvider(FileSystemSourceDescriptor source, ISemanticTagPredictor semanticTagPredictor, IBehaviorService behaviorService, ILogger logger)
            : base(source)
        {
            _behaviorService = behaviorService;
            _imageRecognitionOptions = source.ContentResolveOptions.ImageRecognition;
            _semanticTagPredictor = semanticTagPredictor;
            _logger = logger;
            _predictorPool = new ObjectPool<BehavioralPredictorDescriptor>(() => new BehavioralPredictorDescriptor(semanticTagPredictor, _batchStrategy));
            _supportedExtensions = new HashSet<string>(new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp", ".tiff" }, StringComparer.OrdinalIgnoreCase);
            _defaultModelTypes = new[] { ImageModelType.Create(VeltaZa.AI.ImageRecognition.ImageRecognitionConstants.DefaultModelName) };
        }

        public override async Task ResolveProviderRunAsync(IPreparedFileBatch<IndexedFile, TPath> preparedFileBatch)
        {
            // Guarantees at least one worker, so a MaxDegreeOfParallelism of 0 or -1 still yields
            // a worker count of 1.
            var workerCount = Math.Max(1, preparedFileBatch.Options.MaxDegreeOfParallelism);
            // Must run before the workers start, because every worker index from 0 to
            // workerCount-1 is later used to fetch a pooled slot.
            _predictorPool.EnsureSlotCount(workerCount);

            // Counted once up front because files are addressed by position in the loop below.
            var fileCount = preparedFileBatch.Files.Count();
            await Task.WhenAll(Enumerable.Range(0, workerCount).Select(async workerIndex =>
            {
                // Strided split so each file is handled by exactly one worker. With 3 workers and
                // 7 files, worker 0 takes 0, 3 and 6, worker 1 takes 1 and 4, and worker 2 takes 2
                // and 5.
                for (var fileIndex = workerIndex; fileIndex < fileCount; fileIndex += workerCount)
                {
                    if (ShouldPrepare(preparedFileBatch.Files[fileIndex]))
                        await PrepareFileAsync(workerIndex, fileIndex);
                }
            }));

            // Uses IsNullOrEmpty, so a whitespace-only path gets past this check. IsImageRequired
            // then rejects it inside PrepareFileAsync.
            bool ShouldPrepare(FileResolvePreparedResult<IndexedFile, TPath> file)
            {
                var path = file.Data.Path;
                if (string.IsNullOrEmpty(path))
                    return false;
                var extension = file.Data.Extension;
                if (string.IsNullOrEmpty(extension))
                    return false;
                return _supportedExtensions.Contains(extension);
            }

            async Task PrepareFileAsync(int workerIndex, int fileIndex)
            {
                var file = preparedFileBatch.Files[fileIndex];
                var data = file.Data;
                if (!IsImageRequired(data))
                    return;

                // The filter lets cancellation escape and end Task.WhenAll for the whole batch.
                // Any other failure is logged as a warning, and the worker moves on to its next
                // file.
                try
                {
                    await ProcessFileAsync(data, workerIndex, file);
                }
                catch (Exception ex) when (!IsCancellation(ex))
                {
                    LogPrepareSkipped(preparedFileBatch, file, ex);
                }
            }
        }

        /// <summary>
        /// Extension is compared as stored, so ".png" matches while "png" does not.
        /// </summary>
        private bool IsImageRequired(IndexedFile file)
        {
            return !string.IsNullOrWhiteSpace(file.Path) && !string.IsNullOrWhiteSpace(file.Extension) && _supportedExtensions.Contains(file.Extension);
        }

        private async Task ProcessFileAsync(IndexedFile file, int workerIndex, FileResolvePreparedResult<IndexedFile, TPath> preparedFile)
        {
            var startTimestamp = Stopwatch.GetTimestamp();
            // The slot is chosen by worker index, so concurrent workers use different descriptors
            // during one run.
            var tags = await PredictTagsAsync(file.Path, _imageRecognitionOptions, _predictorPool.GetPooledSlot(workerIndex), workerIndex);
            var elapsedMilliseconds = (long)Stopwatch.GetElapsedTime(startTimestamp).TotalMilliseconds;

            // A null or empty tag result leaves the metadata untouched and does not mark the file
            // changed.
            if (tags != null && tags.Count > 0)
            {
                // The version is read before the tags are applied and then handed to MarkChanged,
                // tying the change to the metadata state it started from.
                var changeVersion = preparedFile.Artifact.Metadata.GetVersion();
                BehaviorTagMetadataExtensions.ApplyBehaviorTags(preparedFile.Artifact.Metadata, new BehaviorTagData(tags, _behaviorService, null));
                preparedFile.MarkChanged(changeVersion);
            }

            // Status is reported even when no tags were found, with a count of 0 for a null
            // result.
            ReportFileStatus(workerIndex, preparedFile, $"识别图片标签 {tags?.Count ?? 0}个");

            if (ElapsedTimeHelper.ShouldLog(elapsedMilliseconds, 15000, _logger))
            {
                LogTime("image prepare file", file.Path, workerIndex, elapsedMilliseconds, tags?.Count ?? 0, null);
            }
        }

        private void LogPrepareSkipped(IPreparedFileBatch<IndexedFile, TPath> preparedFileBatch, FileResolvePreparedResult<IndexedFile, TPath> file, Exception exception)
        {
            // Records source, batch index, file id and path, so a skipped file can be located
            // without rethrowing.
            _logger.LogWarning(exception, "Skipping image recognition prepare for source {SourceId} batch {BatchIndex} file {FileId} '{Path}': {Message}", Source.Id, preparedFileBatch.BatchIndex, file.Data.Id, file.Data.Path, exception.Message);
        }

        /// <summary>
        /// Also matches TaskCanceledException, since it derives from OperationCanceledException.
        /// </summary>
        private static bool IsCancellation(Exception exception)
        {
            return exception is OperationCanceledException;
        }

        /// <summary>
        /// Unlike the batch path, every exception here is caught, including cancellation. Failures
        /// are reported as a Failed file status instead of a log warning.
        /// </summary>
        public override async Task ResolveVoluntaryAsync(FileResolvePreparedResult<IndexedFile, TPath> file, IPreparedFileBatch<IndexedFile, TPath> preparedFileBatch, FileResolvePipelineContext context, FileResolveArtifact fileResolveArtifact, ResolveWorkerContext workerContext)
        {
            var data = file.Data;
            if (!IsImageRequired(data))
                return;

            try
            {
                await ProcessFileAsync(data, workerContext.Worker.Index, file);
            }
            catch (Exception ex)
            {
                ReportFileStatus(workerContext.Worker.Index, file, FileResolveStatus.Failed, $"识别图片标签 '{data.Name}' 失败: {ex.Message}");
            }
        }

        private async Task<IList<ImageTag>?> PredictTagsAsync(string path, ImageRecognitionResolveOptions options, BehavioralPredictorDescriptor predictorSlot, int workerIndex)
        {
            // A threshold missing from the options becomes 0.2.
            var threshold = options.Threshold.GetValueOrDefault(0.2f);
            var modelTypes = options.ModelTypes;

            // Null or empty model lists use the defaults, and lists of two or more also go through
            // the multi-model path. Only exactly one model reaches the single-model path below.
            if (modelTypes == null || modelTypes.Length == 0)
            {
                return await PredictMultiModelAsync(_defaultModelTypes, path, threshold, predictorSlot, workerIndex);
            }

            if (modelTypes.Length != 1)
            {
                return await PredictMultiModelAsync(modelTypes, path, threshold, predictorSlot, workerIndex);
            }

            var startTimestamp = Stopwatch.GetTimestamp();
            // A missing predictor throws here. The multi-model path skips missing predictors
            // silently instead.
            var effectivePredictor = predictorSlot.GetPredictor(modelTypes[0]) ?? throw new InvalidOperationException($"Could not find image tag predictor '{modelTypes[0]}'");
            try
            {
                // Measures the time spent obtaining the predictor, which is added to the
                // prediction time for the log decision.
                var prepareMilliseconds = (long)Stopwatch.GetElapsedTime(startTimestamp).TotalMilliseconds;
                var predictTimestamp = Stopwatch.GetTimestamp();
                var predictResult = await PredictTags(effectivePredictor.Predictor, path, threshold);
                // Materialized so the count and the returned list reflect one enumeration.
                var tags = predictResult?.ToArray();
                var elapsedMilliseconds = prepareMilliseconds + (long)Stopwatch.GetElapsedTime(predictTimestamp).TotalMilliseconds;

                if (ElapsedTimeHelper.ShouldLog(elapsedMilliseconds, 15000, _logger))
                {
                    LogTime("single-model prediction", path, workerIndex, elapsedMilliseconds, tags?.Length ?? 0, modelTypes[0].ToString());
                }

                return tags;
            }
            finally
            {
                // Reset runs in finally, so the predictor is cleared even when prediction throws.
                effectivePredictor.Reset();
            }
        }

        private async Task<IList<ImageTag>> PredictMultiModelAsync(ImageModelType[] modelTypes, string path, float threshold, BehavioralPredictorDescriptor predictorSlot, int workerIndex)
        {
            var totalTimestamp = Stopwatch.GetTimestamp();
            // Preallocates room for about 200 tags per model. For example, 2 models give a
            // capacity of 400.
            var allTags = new List<ImageTag>(modelTypes.Length * 200);

            for (var i = 0; i < modelTypes.Length; i++)
            {
                var startTimestamp = Stopwatch.GetTimestamp();
                // A null predictor skips this model. If every model is skipped, the result is an
                // empty list, not null.
                var effectivePredictor = predictorSlot.GetPredictor(modelTypes[i]);
                if (effectivePredictor == null)
                    continue;

                try
                {
                    var prepareMilliseconds = (long)Stopwatch.GetElapsedTime(startTimestamp).TotalMilliseconds;
                    var predictTimestamp = Stopwatch.GetTimestamp();
                    var tags = await PredictTags(effectivePredictor.Predictor, path, threshold);
                    var predictMilliseconds = (long)Stopwatch.GetElapsedTime(predictTimestamp).TotalMilliseconds;

                    if (tags != null)
                    {
                        // Tags from all models are concatenated in model order. The same tag from
                        // two models appears twice.
                        allTags.AddRange(tags);
                    }

                    var elapsedMilliseconds = prepareMilliseconds + predictMilliseconds;
                    if (ElapsedTimeHelper.ShouldLog(elapsedMilliseconds, 15000, _logger))
                    {
                        LogTime("multi-model prediction", path, workerIndex, elapsedMilliseconds, tags?.Count() ?? 0, modelTypes[i].ToString());
                    }
                }
                finally
                {
                    effectivePredictor.Reset();
                }
            }

            var totalMilliseconds = (long)Stopwatch.GetElapsedTime(totalTimestamp).TotalMilliseconds;
            if (ElapsedTimeHelper.ShouldLog(totalMilliseconds, 15000, _logger))
            {
                // The total is logged under the joined model names, separate from the per-model
                // entries.
                LogTime("multi-model prediction total", path, workerIndex, totalMilliseconds, allTags.Count, string.Join(", ", modelTypes.Select(modelType => modelType.ToString())));
            }

            return allTags;
        }

        private static async Task<IEnumerable<ImageTag>?> PredictTags(IImageTagPredictor predictor, string path, float threshold)
        {
            // The result is disposed when the method returns. ToList copies the tags into new
            // ImageTag objects before that. A null result yields null.
            using var predictResult = await predictor.PredictAsync(path, threshold);
            return predictResult?.Tags.Select(item => new ImageTag(item.Tag, item.Ratio)).ToList();
        }

        private void LogTime(string phase, string path, int workerIndex, long elapsedMilliseconds, int tagCount, string? model)
        {
            var elapsedSeconds = ElapsedTimeHelper.ToSeconds(elapsedMilliseconds);
            // 15000 ms or more logs as Warning, anything shorter as Information. A null model is
            // shown as "<multi>".
            _logger.Log(elapsedMilliseconds >= 15000 ? LogLevel.Warning : LogLevel.Information, "Image indexing {Phase} source {SourceId} worker {WorkerIndex} elapsed {ElapsedSeconds:0.0}s tagCount {TagCount} model {Model} path {Path}", phase, Source.Id, workerIndex, elapsedSeconds, tagCount, model ?? "<multi>", path);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void ResetPredictorSlots()
        {
            for (var i = 0; i < _predictorPool.SlotCount; i++)
            {
                _predictorPool.GetPooledSlot(i).Reset();
            }
        }

        public override Task<FileResolveBatchResult<IndexedFile, TPath>> ResolveAsync(FileResolveBatch<IndexedFile, TPath> batch)
        {
            return base.ResolveAsync(batch);
        }

        public void Dispose()
        {
            // Clearing the field makes repeated Dispose calls do nothing further.
            _eventRegistration?.Dispose();
            _eventRegistration = null;
        }

        /// <summary>
        /// The per-worker-slot wrapper around a PooledPredictorCache, so each worker resolves and
        /// resets predictors in its own cache.
        /// </summary>
        private sealed class BehavioralPredictorDescriptor
        {
            private readonly PooledPredictorCache _predictors;

            public BehavioralPredictorDescriptor(ISemanticTagPredictor semanticTagPredictor, IndexingBatchStrategy batchStrategy)
            {
                _predictors = new PooledPredictorCache(semanticTagPredictor, batchStrategy);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            public IPooledPredictor<IImageTagPredictor> GetPredictor(ImageModelType modelType)
            {
                return _predictors.GetPredictor(modelType);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            public void Reset()
            {
                _predictors.Reset();
            }
        }
    }
}
