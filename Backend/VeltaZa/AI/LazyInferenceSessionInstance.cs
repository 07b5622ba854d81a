/*
 * Puts off creating an ONNX Runtime session until it is first requested. The supplied loader runs
 * once under a lock with double-checked locking, and its load result is cached. GetSession,
 * GpuException and Dispose all read that cached result.
 */
using Microsoft.ML.OnnxRuntime;
using System;
using System.Threading;

namespace VeltaZa.AI
{
    public class LazyInferenceSessionInstance<TMetadata> : IInferenceSessionInstance<TMetadata>
    {
        public LazyInferenceSessionInstance(Func<InferenceSessionLoadResult> sessionLoader, TMetadata metadata, string name)
        {
            _sessionLoader = sessionLoader;
            Metadata = metadata;
            Name = name;
        }

        public InferenceSession GetSession()
        {
            // Caches the session from the load result, so later calls skip GetSessionInfo and its
            // validity check.
            return _session ?? (_session = GetSessionInfo().Session);
        }

        public InferenceSessionLoadResult GetSessionInfo()
        {
            if (_sessionLoad == null)
            {
                lock (_locker)
                {
                    if (_sessionLoad == null)
                    {
                        return _sessionLoad = _sessionLoader();
                    }
                }
            }

            // Only calls made after the first one reach this check. It rejects a result whose
            // session options handle is invalid, and names the session by Name, which is the model
            // path when the instance comes from OnnxModelUtility.Load.
            if (_sessionLoad.SessionOptions.IsInvalid)
            {
                throw new ApplicationException("The onnx session '" + Name + "' invalid.");
            }

            return _sessionLoad;
        }

        /// <summary>
        /// Null until the loader has run, so it reports nothing before the first GetSessionInfo
        /// call.
        /// </summary>
        public System.Exception GpuException => _sessionLoad?.GpuException;

        public TMetadata Metadata { get; }

        public string Name { get; }

        private readonly Lock _locker = new Lock();
        private readonly Func<InferenceSessionLoadResult> _sessionLoader;
        private InferenceSessionLoadResult _sessionLoad;
        private InferenceSession _session;

        public void Dispose()
        {
            _sessionLoad?.Session.Dispose();
        }
    }
}
