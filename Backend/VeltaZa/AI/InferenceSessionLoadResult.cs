/*
 * Immutable record of one session load: the session, the options it was built with, any exception
 * raised while adding the GPU provider, and a GPU-enabled flag supplied by the caller.
 */
using Microsoft.ML.OnnxRuntime;

namespace VeltaZa.AI
{
    public class InferenceSessionLoadResult
    {
        public InferenceSessionLoadResult(InferenceSession session, SessionOptions sessionOptions, System.Exception gpuException, bool gpuEnabled)
        {
            Session = session;
            SessionOptions = sessionOptions;
            GpuException = gpuException;
            GpuEnabled = gpuEnabled;
        }

        public InferenceSession Session { get; }

        public SessionOptions SessionOptions { get; }

        public System.Exception GpuException { get; }

        public bool GpuEnabled { get; }
    }
}
