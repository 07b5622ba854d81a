/*
 * Holds one compile-time flag, RunAsync, fixed at false.
 */
using Microsoft.ML.OnnxRuntime;

namespace VeltaZa.AI.Onnx
{
    public class OnnxlUtility
    {
        public const bool RunAsync = false;
    }
}
