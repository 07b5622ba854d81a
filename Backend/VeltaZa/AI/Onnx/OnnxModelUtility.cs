/*
 * Builds ONNX Runtime inference sessions from a model file, optionally on a DirectML GPU device.
 * Load wraps CreateSession in a lazy instance, so no model is loaded until first use. Every
 * CreateSession overload ends up in the one that takes options and a nullable device id. A failure
 * to add the GPU provider is caught and stored rather than thrown, and the session is still
 * created with the same options.
 */
using Microsoft.ML.OnnxRuntime;
using System;
using System.Threading;

namespace VeltaZa.AI.Onnx
{
    public class OnnxModelUtility
    {
        private static readonly Lock Locker = new Lock();

        public static LazyInferenceSessionInstance<TModelMetadata> Load<TModelMetadata>(string modelPath, TModelMetadata metadata, int? gpuDeviceId = null)
        {
            return new LazyInferenceSessionInstance<TModelMetadata>(() => CreateSession(modelPath, gpuDeviceId), metadata, modelPath);
        }

        public static InferenceSessionLoadResult CreateSession(string modelPath, int? gpuDeviceId = null)
        {
            var sessionOptions = CreateDefaultSessionOptions();
            return CreateSession(modelPath, sessionOptions, gpuDeviceId);
        }

        public static SessionOptions CreateDefaultSessionOptions()
        {
            return new SessionOptions();
        }

        public static InferenceSessionLoadResult CreateSession(string modelPath, SessionOptions sessionOptions, GpuInfo gpu = null)
        {
            return CreateSession(modelPath, sessionOptions, gpu?.DeviceId);
        }

        public static InferenceSessionLoadResult CreateSession(string modelPath, SessionOptions sessionOptions, int? gpuDeviceId = null)
        {
            System.Exception gpuException = null;
            // GpuEnabled comes out true only when a device id was given and the provider was
            // added. A null id gives false with no exception; id 0 whose append throws gives false
            // with that exception stored.
            var gpuEnabled = gpuDeviceId.HasValue;
            if (gpuEnabled)
            {
                gpuException = TryAppendDirectMlExecutionProvider(sessionOptions, gpuDeviceId.Value);
            }

            return new InferenceSessionLoadResult(new InferenceSession(modelPath, sessionOptions), sessionOptions, gpuException,
                gpuEnabled && gpuException == null);
        }

        private static System.Exception TryAppendDirectMlExecutionProvider(SessionOptions sessionOptions, int gpuDeviceId)
        {
            try
            {
                ConfigureDirectMlSessionOptions(sessionOptions);
                // The static lock serializes provider registration across all threads and
                // sessions.
                lock (Locker)
                {
                    sessionOptions.AppendExecutionProvider_DML(gpuDeviceId);
                }

                return null;
            }
            catch (System.Exception exception)
            {
                return exception;
            }
        }

        /// <summary>
        /// These settings are applied before the provider is added and stay set even if adding it
        /// fails. DirectML does not support memory-pattern optimization or parallel execution.
        /// </summary>
        private static void ConfigureDirectMlSessionOptions(SessionOptions sessionOptions)
        {
            sessionOptions.EnableMemoryPattern = false;
            sessionOptions.ExecutionMode = Microsoft.ML.OnnxRuntime.ExecutionMode.ORT_SEQUENTIAL;
        }
    }
}
