/*
 * Describes what ended a fragment: a specific char, a specific string, or one of three
 * delimiter-free kinds shared as static instances. By records which case applies, and at most one
 * of SplitChar or SplitString is set.
 */
using System.Diagnostics;

namespace Priravio.Text.Split
{
    [DebuggerDisplay("By={By}, SplitChar={SplitChar}, SplitString={SplitString}")]
    internal struct Splitter
    {
        public readonly char? SplitChar;

        public readonly string? SplitString;

        public readonly SplitBy By;

        public static readonly Splitter ByLength;

        public static readonly Splitter ByLineBreak;

        public static readonly Splitter BySegment;

        public Splitter(char chr)
        {
            SplitString = null;
            SplitChar = chr;
            By = SplitBy.ByChar;
        }

        public Splitter(string str)
        {
            SplitChar = null;
            SplitString = str;
            By = SplitBy.ByString;
        }

        /// <summary>
        /// Reached only through the three static fields, so the length, line-break and segment
        /// kinds carry neither a char nor a string.
        /// </summary>
        private Splitter(SplitBy by)
        {
            SplitChar = null;
            SplitString = null;
            By = by;
        }

        static Splitter()
        {
            ByLength = new Splitter(SplitBy.ByLength);
            ByLineBreak = new Splitter(SplitBy.ByLineBreak);
            BySegment = new Splitter(SplitBy.BySegment);
        }
    }
}
