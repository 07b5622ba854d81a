using System;

namespace Priravio.Data.NHibernate.Visitors
{
    internal partial class SessionOperationTracker
    {
        /// <summary>
        /// Record instance used for duplication detection.
        /// </summary>
        /// <seealso cref="System.IEquatable{T}" />
        public class OperationEntry : IEquatable<OperationEntry>
        {
            /// <summary>
            /// The target entity.
            /// </summary>
            public readonly object Entity;

            /// <summary>
            /// The operation type.
            /// </summary>
            public readonly EntityOperationKind Operation;

            /// <summary>
            /// Initializes a new instance of the <see cref="OperationEntry"/> class.
            /// </summary>
            /// <param name="entity">The entity.</param>
            /// <param name="operation">The operation type.</param>
            public OperationEntry(object entity, EntityOperationKind operation)
            {
                Entity = entity;
                Operation = operation;
            }

            /// <summary>
            /// Indicates whether the current object is equal to another object of the same type.
            /// </summary>
            /// <returns>
            /// true if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, false.
            /// </returns>
            /// <param name="other">An object to compare with this object.</param>
            public bool Equals(OperationEntry other) => !(other is null) && ((object) this == (object) other || object.Equals(Entity, other.Entity));

            /// <summary>Determines whether the specified object is equal to the current object.</summary>
            /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
            /// <param name="obj">The object to compare with the current object. </param>
            public override bool Equals(object obj) => !(obj is null) && 
                                                       (ReferenceEquals(this, obj) || 
                                                        obj.GetType() == GetType() && Equals((OperationEntry) obj));
            
            /// <summary>Serves as the default hash function. </summary>
            /// <returns>A hash code for the current object.</returns>
            public override int GetHashCode() => Entity != null ? Entity.GetHashCode() : 0;

            /// <summary>
            /// Returns whether the specified instances are equal.
            /// </summary>
            /// <param name="left">The left.</param>
            /// <param name="right">The right.</param>
            /// <returns>True if the value parameters are equal, false if they are not.</returns>
            public static bool operator ==(OperationEntry left, OperationEntry right) => Equals(left, right);
            
            /// <summary>
            /// Returns whether the specified instances are not equal.
            /// </summary>
            /// <param name="left">The left.</param>
            /// <param name="right">The right.</param>
            /// <returns>True if the value parameters are not equal, false if they are.</returns>
            public static bool operator !=(OperationEntry left, OperationEntry right) => !Equals(left, right);
        }
    }
}
