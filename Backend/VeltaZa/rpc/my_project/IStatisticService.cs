/*
 * Defines sequential structs with 1-byte packing that describe one evaluation run: consumed time,
 * record count, kind and sequence id. EvaluateContext refers to its input and output through raw
 * pointers, while EvaluateResult embeds the output by value and adds a flag and a path string.
 * With Pack = 1 there is no padding, so field order alone fixes every offset. UInt64Pair and
 * UInt64Triple are packed tuples of 64-bit values, and the triple is readonly.
 */
using Refit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VeltaZa.rpc.my_project
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct EvaluateContext
    {
        public uint EvaluateConsumeTime;
        public uint EvaluteRecordCount;
        public EvaluateKind EvaluateType;
        public ulong ExecuteSequenceId;
        /// <summary>
        /// Pointers are stored as given; nothing here allocates or frees their targets.
        /// </summary>
        public unsafe EvaluateInput* Input;
        public unsafe EvaluateOutput* Output;

        /// <summary>
        /// Zeroes every field and leaves both pointers null, matching what default(EvaluateContext)
        /// produces.
        /// </summary>
        public unsafe EvaluateContext()
        {
            EvaluateConsumeTime = 0;
            EvaluteRecordCount = 0;
            EvaluateType = default;
            ExecuteSequenceId = 0;
            Input = null;
            Output = null;
        }

        public unsafe EvaluateContext(uint executeTime, uint recordCount, EvaluateKind evaluateType, ulong executeSequenceId, EvaluateInput* input, EvaluateOutput* output)
        {
            EvaluateConsumeTime = executeTime;
            EvaluteRecordCount = recordCount;
            EvaluateType = evaluateType;
            ExecuteSequenceId = executeSequenceId;
            Input = input;
            Output = output;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct EvaluateResult
    {
        /// <summary>
        /// The kind comes first here but third in EvaluateContext, so the two layouts are not
        /// interchangeable.
        /// </summary>
        public EvaluateKind EvaluateType;

        public uint EvaluateConsumeTime;

        public uint EvaluteRecordCount;

        public ulong ExecuteSequenceId;

        public EvaluateOutput ExecuteResult;

        public byte ResultFlag;

        public string ExecutePath;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public string GetExecutePath()
        {
            return ExecutePath;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct UInt64Pair
    {
        public ulong First;
        public ulong Second;

        public UInt64Pair(ulong first, ulong second)
        {
            First = first;
            Second = second;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal readonly struct UInt64Triple
    {
        public readonly ulong First;
        public readonly ulong Second;
        public readonly ulong Third;

        public UInt64Triple(ulong first, ulong second, ulong third)
        {
            First = first;
            Second = second;
            Third = third;
        }
    }
}
