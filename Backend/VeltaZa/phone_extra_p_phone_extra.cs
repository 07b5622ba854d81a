/*
 * Static helpers for match evaluation. Two Score overloads forward to gh_eval_id, and Compare
 * gives a three-way ordering of floats that includes NaN. GetTolerance picks a per-kind allowance
 * scaled by a length and capped at 1, and CountMatchingPositions counts equal characters at equal
 * indices.
 */
using Antlr4.Runtime;
using Lucene.Net.Analysis.TokenAttributes;
using System;
using System.Runtime.CompilerServices;
using Lucene.Net.Documents;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
namespace VeltaZa
{
    internal class MatchHelper
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Score(in gh_eval_iq value)
        {
            return gh_eval_id.eval_b(value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Score(gh_eval_h8[] values)
        {
            return gh_eval_id.eval_a(values);
        }

        /// <summary>
        /// Ordinary values compare by &lt; and &gt;. A NaN on either side fails both tests and the
        /// near-zero difference test, so NaN sorts below any number. For example, Compare(NaN, 2)
        /// reaches the right-not-NaN check and returns -1, Compare(2, NaN) returns 1, and two NaNs
        /// return 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Compare(float left, float right)
        {
            if (left < right)
            {
                return -1;
            }

            if (left > right)
            {
                return 1;
            }

            if (MathF.Abs(left - right) < 1E-39f)
            {
                return 0;
            }

            if (!float.IsNaN(left))
            {
                return 1;
            }

            if (!float.IsNaN(right))
            {
                return -1;
            }

            return 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float GetTolerance(in gh_eval_ic kind, in int length)
        {
            float tolerance = default;
            gh_eval_ic value = kind;
            if ((int)value <= 32)
            {
                switch (value)
                {
                    case gh_eval_ic.a:
                        tolerance = MathF.Min(1f, 0.1f * length);
                        break;
                    case gh_eval_ic.eval_b:
                        tolerance = MathF.Max(1f, 0.25f * length);
                        break;
                    case gh_eval_ic.eval_c:
                    case gh_eval_ic.eval_d:
                    case gh_eval_ic.eval_e:
                        tolerance = MathF.Max(1f, 0.5f * length);
                        break;
                    case gh_eval_ic.eval_b | gh_eval_ic.eval_c:
                    case gh_eval_ic.eval_b | gh_eval_ic.eval_d:
                    case gh_eval_ic.eval_b | gh_eval_ic.eval_c | gh_eval_ic.eval_d:
                        tolerance = MathF.Min(1f, 0.1f * length);
                        break;
                    case gh_eval_ic.eval_f:
                        // This value is floored at 0.5: length 3 gives 0.5, length 7 gives 0.7,
                        // and length 12 is capped to 1 by the final Min.
                        tolerance = MathF.Max(0.5f, 0.1f * length);
                        break;
                    default:
                        if (value == gh_eval_ic.eval_g)
                        {
                            tolerance = MathF.Min(0.8f, 0.1f * length);
                        }
                        else if (value == gh_eval_ic.h)
                        {
                            tolerance = MathF.Min(0.4f, 0.1f * length);
                        }
                        else
                        {
                            tolerance = MathF.Min(1f, 0.1f * length);
                        }
                        break;
                }
            }
            else if ((int)value <= 256)
            {
                if (value == gh_eval_ic.eval_j || value == gh_eval_ic.eval_k)
                {
                    tolerance = MathF.Max(1f, 0.25f * length);
                }
                else
                {
                    tolerance = MathF.Min(1f, 0.1f * length);
                }
            }
            else
            {
                if (value == gh_eval_ic.eval_n)
                {
                    tolerance = MathF.Max(1f, 0.25f * length);
                }
                else if (value == gh_eval_ic.eval_m)
                {
                    tolerance = MathF.Max(1f, 0.6f * length);
                }
                else
                {
                    tolerance = MathF.Min(1f, 0.1f * length);
                }
            }

            return MathF.Min(1f, tolerance);
        }

        /// <summary>
        /// Walks only the length of left and indexes right at the same positions, so right must be
        /// at least as long as left or the span indexer throws. Extra characters in right are
        /// ignored. For example, "abc" against "abd" gives 2.
        /// </summary>
        public static int CountMatchingPositions(ReadOnlySpan<char> left, ReadOnlySpan<char> right)
        {
            int count = 0;
            for (int index = 0; index < left.Length; index++)
            {
                if (left[index] == right[index])
                {
                    count++;
                }
            }

            return count;
        }
    }
}
