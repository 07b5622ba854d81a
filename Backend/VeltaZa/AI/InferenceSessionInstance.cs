/*
 * Wraps an ONNX Runtime session that is already created, together with its metadata. The
 * constructor builds the load result from the same session, options and GPU outcome, so GetSession
 * and GetSessionInfo().Session return the same object.
 */
using Microsoft.ML.OnnxRuntime;

namespace VeltaZa.AI
{
    public class InferenceSessionInstance<TMetadata> : IInferenceSessionInstance<TMetadata>
    {
        public TMetadata Metadata { get; }
        public InferenceSessionLoadResult GetSessionInfo()
        {
            return _loadResult;
        }

        public InferenceSessionInstance(TMetadata metadata, InferenceSession session, SessionOptions sessionOptions, System.Exception gpuException,
            bool gpuEnabled)
        {
            _session = session;
            Metadata = metadata;
            _loadResult = new InferenceSessionLoadResult(session, sessionOptions, gpuException,
                gpuEnabled);
        }

        public InferenceSession GetSession()
        {
            return _session;
        }

        /// <summary>
        /// Only the session is disposed here; the session options held in the load result are not.
        /// </summary>
        public void Dispose()
        {
            _session.Dispose();
        }

        private readonly InferenceSession _session;
        private InferenceSessionLoadResult _loadResult;
    }
}
