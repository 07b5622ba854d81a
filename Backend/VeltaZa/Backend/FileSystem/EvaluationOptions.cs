/*
 * Holds one compile-time constant, copied into callers when they compile.
 */
using System.Runtime.CompilerServices;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 评估配置常量
/// </summary>
internal class EvaluationOptions
{
    public const double Threshold = 5.0;
}
