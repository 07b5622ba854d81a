/*
 * Holds the embedding status of one image source and compares instances by value. Two instances
 * are equal when their type contract, SourceId, Status and LastVectorizationTime all match, and
 * GetHashCode mixes the same values so it agrees with Equals. Clone builds a field-by-field copy
 * through the protected constructor, and ToString lists the three properties.
 */
using VeltaZa.AI.ImageRecognition;
using VeltaZa.Model.Guid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace VeltaZa.AI.ImageRecognition
{
    /// <summary>
    /// AI image source embedding state
    /// </summary>
    internal class SourceEmbeddingState : IEquatable<SourceEmbeddingState>
    {
        /// <summary>
        /// Compared in Equals and mixed into the hash, so a derived type that overrides it never
        /// equals a base instance.
        /// </summary>
        protected virtual System.Type EqualityContract { get { return typeof (SourceEmbeddingState); } }

        /// <summary>
        /// Status and LastVectorizationTime keep their default values until they are set.
        /// </summary>
        public SourceEmbeddingState(TZGuid sourceId)
        {
            SourceId=sourceId;
        }
                     
        public TZGuid SourceId { get; set; }

        public SourceEmbeddingStatus Status { get; set; }

        public System.DateTime LastVectorizationTime { get; set; }

        public override string ToString()
        {
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("SourceEmbeddingState");
            stringBuilder.Append(" { ");
            // PrintMembers returns true here, so the text reads "SourceEmbeddingState { SourceId =
            // …, Status = …, Last = … }".
            if (PrintMembers(stringBuilder))
                stringBuilder.Append(' ');
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(System.Text.StringBuilder stringBuilder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack if
            // printing recurses too deeply.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            stringBuilder.Append(@"SourceId = "); stringBuilder.Append(SourceId.ToString());
            stringBuilder.Append(@", Status = "); stringBuilder.Append(Status.ToString());
            stringBuilder.Append(@", Last = "); stringBuilder.Append((object)LastVectorizationTime);
            return true;
        }

        public static bool operator !=(SourceEmbeddingState left, SourceEmbeddingState right)
        {
            return !(left == right);
        }

        public static bool operator ==(SourceEmbeddingState left, SourceEmbeddingState right)
        {
            // Static object.Equals treats two nulls as equal and one null as unequal before it
            // calls the virtual Equals.
            return Equals(left, right);
        }

        public override int GetHashCode()
        {
            // Each value is folded in by multiplying the running result by a fixed constant and
            // adding the next hash, so equal instances give equal hashes.
            return ((EqualityComparer<System.Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<TZGuid>.Default.GetHashCode(SourceId)) * -1521134295 + EqualityComparer<SourceEmbeddingStatus>.Default.GetHashCode(Status)) * -1521134295 + EqualityComparer<System.DateTime>.Default.GetHashCode(LastVectorizationTime);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SourceEmbeddingState);
        }

        public virtual bool Equals(SourceEmbeddingState other)
        {
            // Returns true at once for the same reference, and false for a null argument.
            return (object)this == other || ((object)other!=null && EqualityContract == other.EqualityContract && EqualityComparer<TZGuid>.Default.Equals(SourceId, other.SourceId) && EqualityComparer<SourceEmbeddingStatus>.Default.Equals(Status, other.Status) && EqualityComparer<System.DateTime>.Default.Equals(LastVectorizationTime, other.LastVectorizationTime));
        }

        public virtual SourceEmbeddingState Clone()
        {
            return new SourceEmbeddingState(this);
        }

        /// <summary>
        /// Copies the three property values into the new instance; a derived type can override
        /// Clone to return its own type.
        /// </summary>
        protected SourceEmbeddingState(SourceEmbeddingState original)
        {
            SourceId=original.SourceId;
            Status=original.Status;
            LastVectorizationTime=original.LastVectorizationTime;
        }
    }
}
