/*
 * Wraps a lazily created Paddle OCR engine so that file-path recognition runs under a semaphore
 * limiting concurrent calls to half the processor count, with a minimum of 1. InitAsync must be
 * called first to store the resource directory. The first recognition call then builds and
 * initializes the engine under a lock and publishes it for later calls. A static helper separately
 * derives a concurrency limit from performance settings, scaled by mode and by whether a GPU is
 * available.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Diagnostics;
using VeltaZa.FileSystem;
using Priravio;
using Priravio.Data;

namespace VeltaZa.Backend.OCR
{
    class QueuedPaddleOcrEngine : IOcrEngine, IInitWithContext<ResourceDirectory>, IDisposable
    {
        private readonly StorageManager _storageManager;
        private PaddleOcrEngine? _engine;

        // 用 SemaphoreSlim 控制并发度
        private SemaphoreSlim _concurrencySemaphore;

        // 保存初始 capacity，以便将来判断是否需要重建信号量
        private readonly int _initialCapacity;

        private ResourceDirectory? _resourceDirectoryInfo;

        public QueuedPaddleOcrEngine(StorageManager storageManager)
        {
            _storageManager = storageManager;

            // 计算并缓存初始 capacity
            int capacity = Math.Max(1, Environment.ProcessorCount / 2);
            // With 8 processors this gives 4 permits; with 1 processor, 1/2 is 0 and Math.Max
            // raises it to 1.
            _concurrencySemaphore = new SemaphoreSlim(capacity);
            _initialCapacity = capacity;
        }

        public int WaitCount => throw new InvalidOperationException("GetWaitCount disabled");

        private static int CalculateConcurrency(PerformanceSettings settings)
        {
            int processorCount = Environment.ProcessorCount;
            // A GPU divides by 16 instead of 12: with 24 processors that is 1 with a GPU or 2
            // without, and with 8 processors both give 0, which is lifted to 1.
            int baseCount = Math.Max(1, PaddleOcrEngine.IsGpuAvailable() ? processorCount / 16 : processorCount / 12);
            float factor = GetPerformanceFactor(settings);
            // The cast truncates, so a base of 2 in Normal mode (2 × 0.4 = 0.8) becomes 0 and is
            // then raised to 1.
            return Math.Max(1, (int)(baseCount * factor));
        }

        private static float GetPerformanceFactor(PerformanceSettings settings)
        {
            switch (settings.Mode)
            {
                case VeltaZa.FileSystem.PerformanceMode.Auto:
                    return 0.5f;
                case VeltaZa.FileSystem.PerformanceMode.Lowest:
                    return 0.1f;
                case VeltaZa.FileSystem.PerformanceMode.Low:
                    return 0.2f;
                case VeltaZa.FileSystem.PerformanceMode.BelowNormal:
                    return 0.3f;
                case VeltaZa.FileSystem.PerformanceMode.Normal:
                    return 0.4f;
                case VeltaZa.FileSystem.PerformanceMode.AboveNormal:
                    return 0.5f;
                case VeltaZa.FileSystem.PerformanceMode.High:
                    return 0.6f;
                case VeltaZa.FileSystem.PerformanceMode.Full:
                    return 1f;
                // Any mode not listed gets the same factor as Auto.
                default:
                    return 0.5f;
            }
        }

        public async Task<string> RecognizeAsync(string imagePath, CancellationToken cancellationToken = default)
        {
            // The local copy makes Release act on the same instance that was waited on.
            SemaphoreSlim semaphore = _concurrencySemaphore;
            // If cancellation fires during the wait, the exception is thrown before the try block,
            // so no permit is released without having been taken.
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await GetEngine().RecognizeAsync(imagePath, cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public Task<string> RecognizeAsync(Stream stream, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetEngine().RecognizeAsync(stream, cancellationToken);
        }

        public void Dispose()
        {
            _engine?.Dispose();
            _concurrencySemaphore?.Dispose();
        }

        private PaddleOcrEngine GetEngine()
        {
            PaddleOcrEngine? paddleOcrEngine = _engine;
            // Once the engine is published, later calls skip the lock. The field is read again
            // inside the lock so that racing threads create only one engine.
            if (paddleOcrEngine == null)
            {
                Assertion.Assert(_resourceDirectoryInfo != null);
                lock (this)
                {
                    paddleOcrEngine = _engine;
                    if (paddleOcrEngine == null)
                    {
                        paddleOcrEngine = new PaddleOcrEngine();
                        // Initialization blocks the calling thread while the lock is held.
                        paddleOcrEngine.InitializeAsync(_resourceDirectoryInfo).GetAwaiter().GetResult();
                        Volatile.Write(ref _engine, paddleOcrEngine);
                    }
                }
            }

            return paddleOcrEngine;
        }

        public Task InitAsync(ResourceDirectory resourceDirectory)
        {
            _resourceDirectoryInfo = resourceDirectory;
            return Task.CompletedTask;
        }

        internal static int GetMaxConcurrency(PerformanceSettings settings)
        {
            int num = CalculateConcurrency(settings);
            // CalculateConcurrency already returns at least 1, so this branch only guards against
            // a non-positive result.
            if (num <= 0)
            {
                return 1;
            }

            return num;
        }
    }
}
