/*
 * Scores text against a query tree and packs the resulting score and match statistics into a
 * result value. The public entry point reads a root from the source, gets counts for the text from
 * an eval_a overload, and computes a weighted score only when that pass finds something.
 * ScoreClause handles the clause kinds one by one, and ScoreSegments totals statistics over the
 * segments a scope yields. The static helpers turn statistic counts into small score bonuses and
 * penalties.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Utilities;

namespace VeltaZa.Backend.FileSystem.Entities.Query
{
    internal partial class QueryTextScorer
    {
        public const float bjt = 1f;
        public const float bju = 0.1f;
        private const float LowWeight = 0.05f;
        /// <summary>
        /// eval_a passes this to the scoring overload as the weight for the whole-text score.
        /// </summary>
        private const float DefaultWeight = 0.1f;
        private const float ExtraWeight = 0.05f;

        /// <summary>
        /// Formatters that honour NonSerializedAttribute leave this field out.
        /// </summary>
        [NonSerialized]
        private string _text;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe gh_eval_p2 eval_a(in gh_eval_au0 source, in string text, in ReadOnlySpan<char> span)
        {
            var root = source.eval_t();
            // An empty root gives a default result before any stack memory is reserved.
            if (root.d == 0)
                return default;

            // The buffer holds one gh_eval_p4 per root.d and is freed on return, so the frame that
            // points at it must not outlive this call.
            gh_eval_p4* buffer = stackalloc gh_eval_p4[root.d];
            var depth = gh_eval_ig.eval_a(ref root);
            var frame = new gh_eval_a15(root.d, buffer, depth);
            var stats = eval_a(in root, in span, in frame, default(gh_eval_ic));
            // When the match pass reports zero in eval_c, the weighted score is skipped and a
            // default result is returned.
            if (stats.eval_c == 0f)
                return default;

            var weight = DefaultWeight;
            var score = eval_a(in weight, in stats, in frame, in root);
            return CreateResult(in score, in stats);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static gh_eval_p2 ScoreQuery(ref gh_eval_a14 query, ref gh_eval_a2a cursor, ReadOnlySpan<char> text, gh_eval_a13 scope, gh_eval_a16 context)
        {
            return eval_a(ref query, ref cursor, text, scope, context);
        }

        private static unsafe float ScoreClause(gh_eval_kb clause, in gh_eval_a2a cursor, in ReadOnlySpan<char> text, gh_eval_a13 scope, in gh_eval_a16 context, ref gh_eval_p4 totals)
        {
            var terms = clause.eval_ag();
            var occur = ((gh_eval_j5)clause).Occur;

            // A Filter clause never adds score: it yields 0 when the cursor's eval_l reaches the
            // term count and NaN otherwise.
            if (occur == gh_eval_j8.Filter)
                return cursor.a->eval_l >= terms.Length ? 0f : float.NaN;
            if (occur == gh_eval_j8.MustNot)
                return 0f;
            // Any occur value other than Filter, MustNot, Should or Must throws.
            if (occur != gh_eval_j8.Should && occur != gh_eval_j8.Must)
                throw new ArgumentOutOfRangeException();
            // Should and Must clauses add nothing until the cursor's eval_l covers every term.
            if (cursor.a->eval_l < terms.Length)
                return 0f;

            var (score, stats, _, _) = eval_a(terms, in cursor, in context, scope);
            // Totals change only on this path, so Filter, MustNot and short-cursor clauses leave
            // them untouched.
            totals = gh_eval_p4.eval_j(totals, stats);
            return score;
        }

        /// <summary>
        /// Calls to this method are compiled out unless the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        private static void DebugWalk(gh_eval_jx expected, gh_eval_jx actual)
        {
            for (var index = 0; index < actual.eval_a(); index++)
            {
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool Matches(ReadOnlySpan<char> text, gh_eval_jw term)
        {
            // A regex on the term takes precedence over the substring search below.
            var regex = term.eval_g;
            if (regex != null)
                return regex.IsMatch(text);

            // The search is ordinal, and it is case-sensitive only when eval_e is set.
            return text.IndexOf(term.b.AsSpan(), term.eval_e ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)
                != -1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static gh_eval_p2 CreateResult(in float score, in gh_eval_p4 stats)
        {
            return new(score, stats);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static gh_eval_p4 ScoreSegments(in gh_eval_a2a start, gh_eval_jo query, in gh_eval_iq root, gh_eval_a13 scope, in gh_eval_a15 frame)
        {
            var cursor = scope.eval_b(in start);
            // If the scope gives no first segment, empty statistics are returned.
            if (cursor.eval_c())
                return default;

            var totals = default(gh_eval_p4);
            do
            {
                var segment = cursor.eval_b();
                var exclusions = query.eval_b;
                if (exclusions is not null)
                {
                    for (var index = 0; index < exclusions.eval_a(); index++)
                    {
                        // One exclusion match in any segment ends the walk and returns
                        // gh_eval_p4.eval_a, dropping the totals from earlier segments.
                        if (Matches(segment, exclusions.eval_a(index)))
                            return gh_eval_p4.eval_a;
                    }
                }

                ReadOnlySpan<char> window = segment;
                var stats = eval_a(in root, in window, in frame, default(gh_eval_ic));
                // Each segment's counts are added to the running totals before the cursor moves
                // on.
                totals = gh_eval_p4.eval_j(totals, stats);
                cursor = scope.eval_b(in cursor);
            }
            while (!cursor.eval_c());

            return totals;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static gh_eval_p2 Evaluate(gh_eval_au0 source, string text)
        {
            return eval_a(source, text.AsSpan());
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool AllowsPlainMatch(in gh_eval_h8 term, in gh_eval_ic flags)
        {
            // With no flags set, a plain match is always allowed. Otherwise a Regex, Prefix or
            // Suffix flag blocks it.
            if (flags == default(gh_eval_ic))
                return true;
            if ((flags & gh_eval_ic.Regex) != 0)
                return false;
            return (flags & (gh_eval_ic.Prefix | gh_eval_ic.Suffix)) == 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsLongFlaggedTerm(in gh_eval_h8 term)
        {
            // The two checks below split terms that have the value-8 bit of eval_g: a
            // three-character c counts as long and a two-character c as short. Terms without the
            // bit are neither.
            if (((int)term.eval_g & 8) == 0)
                return false;
            return term.c.Length >= 3;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsShortFlaggedTerm(in gh_eval_h8 term)
        {
            if (((int)term.eval_g & 8) == 0)
                return false;
            return term.c.Length < 3;
        }

        private static gh_eval_p4 Shift(in gh_eval_p4 baseline, in gh_eval_p4 current, in gh_eval_p4 previous)
        {
            // Each of these four fields becomes the baseline plus the change from previous to
            // current. The fourth constructor argument is always zero.
            return new gh_eval_p4(baseline.eval_b + (current.eval_b - previous.eval_b), baseline.eval_c + (current.eval_c - previous.eval_c), baseline.eval_d + (current.eval_d - previous.eval_d), 0, baseline.eval_f + (current.eval_f - previous.eval_f));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static float Weigh(in gh_eval_p4 stats)
        {
            var total = stats.eval_d;
            // Fewer than two items in eval_d, or none in eval_f, earn no weight.
            if (stats.eval_f == 0 || total < 2)
                return 0f;
            if (stats.eval_f == total)
                return 0.02f * total;
            // Each eval_f item earns 0.02 and each other item 0.01. For example, eval_d 5 and
            // eval_f 2 give 0.04 + 0.03 = 0.07.
            return 0.02f * stats.eval_f + 0.01f * (total - stats.eval_f);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float eval_a(in gh_eval_p4 stats)
        {
            if (stats.eval_e == 0 || stats.eval_d == 0)
                return 0f;

            var remaining = stats.eval_e - stats.eval_d;
            var weight = Weigh(in stats);
            // The weight is raised by itself divided by eval_e minus eval_d. For example, eval_e
            // 7, eval_d 5 and eval_f 2 give 0.07 + 0.07 / 2 = 0.105.
            return remaining != 0 ? weight + weight / remaining : weight;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float eval_a(in int high, in int low)
        {
            if (high == 0 || low == 0)
                return 0f;

            var difference = high - low;
            // Only a positive gap gives a penalty. For example, high 10 and low 4 give -0.0008 × 6
            // = -0.0048.
            return difference > 0 ? -0.0008f * difference : 0f;
        }
    }

    /// <summary>
    /// Pairs a string with the StringComparison used to compare it.
    /// </summary>
    internal struct MatchText
    {
        public readonly string a;
        public readonly StringComparison eval_b;

        public MatchText(string a, StringComparison eval_b)
        {
            this.a = a;
            this.eval_b = eval_b;
        }
    }
}
