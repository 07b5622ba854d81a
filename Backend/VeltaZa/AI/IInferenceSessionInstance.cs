/*
 * Contract for a disposable holder of an ONNX Runtime session, its typed metadata and its load
 * details.
 */
using Microsoft.ML.OnnxRuntime;
using System;

namespace VeltaZa.AI
{
    public interface IInferenceSessionInstance<TMetadata> : IDisposable
    {
        InferenceSession GetSession();
        TMetadata Metadata { get; }
        InferenceSessionLoadResult GetSessionInfo();
    }
}
