/*
 * Immutable record of one indexing run's item count, failure count, total size and elapsed time,
 * compared by value over all four fields. The typed Equals, the object override, GetHashCode and
 * the == and != operators agree, so two instances built from the same numbers compare equal and
 * hash alike.
 */
using System;

namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal sealed class IndexingRunStats : System.IEquatable<IndexingRunStats>
    {
        public readonly int ItemCount;

        public readonly int FailedCount;

        public readonly long TotalSize;

        public readonly TimeSpan Elapsed;

        public IndexingRunStats(int itemCount, int failedCount, long totalSize, System.TimeSpan elapsed)
        {
            ItemCount = itemCount;
            FailedCount = failedCount;
            TotalSize = totalSize;
            Elapsed = elapsed;
        }

        public bool Equals(IndexingRunStats other)
        {
            if (other is null)
            {
                return false;
            }

            // The casts force a reference comparison; writing this == other would call the
            // overloaded operator, which goes through object.Equals back into Equals and recurses
            // without end.
            if ((object)this == (object)other)
            {
                return true;
            }

            return ItemCount == other.ItemCount
                && FailedCount == other.FailedCount
                && TotalSize == other.TotalSize
                && Elapsed == other.Elapsed;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if ((object)this == obj)
            {
                return true;
            }

            // Requires the exact same runtime type; because the class is sealed, this only rejects
            // objects of other types.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((IndexingRunStats)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same four fields as Equals, so equal instances always produce equal hash
            // codes.
            return HashCode.Combine(ItemCount, FailedCount, TotalSize, Elapsed);
        }

        public static bool operator ==(IndexingRunStats left, IndexingRunStats right)
        {
            // object.Equals returns true when both sides are null, false when only one is, and
            // otherwise calls left.Equals(right).
            return object.Equals(left, right);
        }

        public static bool operator !=(IndexingRunStats left, IndexingRunStats right)
        {
            return !object.Equals(left, right);
        }
    }
}
