/*
 * Holds a Begin and End position pair that StringFragment uses to locate a fragment. Equality,
 * hashing and both operators compare only these two integers, so equal pairs are interchangeable
 * as dictionary keys. Add shifts a copy and leaves the original unchanged.
 */
using System.Diagnostics;

namespace Priravio.Text.Split
{
    [DebuggerDisplay("Begin={Begin}, End={End}")]
    internal struct Offset : IEquatable<Offset>
    {
        public bool Equals(Offset other)
        {
            if (Begin == other.Begin)
            {
                return End == other.End;
            }

            return false;
        }

        public override bool Equals(object? obj)
        {
            if (!(obj is Offset))
            {
                return false;
            }

            Offset offset = (Offset)obj;
            return Equals(offset);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Begin, End);
        }

        public static bool operator ==(Offset left, Offset right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Offset left, Offset right)
        {
            return !left.Equals(right);
        }

        public int Begin
        {
            readonly get;
            set;
        }

        public int End
        {
            readonly get;
            set;
        }

        /// <summary>
        /// Leaves both Begin and End at zero.
        /// </summary>
        public Offset()
        {
        }

        public Offset(int begin, int end)
        {
            Begin = begin;
            End = end;
        }

        /// <summary>
        /// Moves both ends by the same amount, for example (3, 7).Add(10) gives (13, 17). A
        /// negative length shifts left, with no range check.
        /// </summary>
        public Offset Add(int length)
        {
            return new Offset(Begin + length, End + length);
        }
    }
}
