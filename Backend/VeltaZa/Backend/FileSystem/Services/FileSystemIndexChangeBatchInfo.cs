namespace VeltaZa.Backend.FileSystem.Services
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents metadata from the latest processed file system index change batch.
    /// Stores batch identification, timing, and file path information.
    /// </summary>
    internal class FileSystemIndexChangeBatchInfo :
        IEquatable<FileSystemIndexChangeBatchInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemIndexChangeBatchInfo"/> class.
        /// </summary>
        public FileSystemIndexChangeBatchInfo()
        {
        }

        /// <summary>
        /// Gets the type used to decide whether two instances can be equal.
        /// </summary>
        protected virtual Type EqualityContract => typeof(FileSystemIndexChangeBatchInfo);

        /// <summary>
        /// Gets or sets the unique identifier for the change batch.
        /// </summary>
        public ulong? ChangeId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the file associated with this change.
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// Gets or sets the timestamp when the change occurred in UTC.
        /// </summary>
        public DateTime? ChangeAtUtc { get; set; }

        /// <summary>
        /// Gets or sets the file path associated with this change.
        /// </summary>
        public string FilePath { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Produces e.g. "FileSystemIndexChangeBatchInfo { ChangeId = 7, FileId = a1,
            // ChangeAtUtc = ..., FilePath = x }"; a null member prints as nothing after "= ".
            var builder = new System.Text.StringBuilder();
            builder.Append($"{nameof(FileSystemIndexChangeBatchInfo)}"); builder.Append(" { ");
            // The trailing space is added only when members were written; an override returning
            // false yields "FileSystemIndexChangeBatchInfo { }".
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        /// <summary>
        /// Appends state members to the string representation.
        /// </summary>
        /// <param name="builder">The string builder to append members to.</param>
        /// <returns>True if members were appended, false otherwise.</returns>
        protected virtual bool PrintMembers(System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // overriding printers recurse deeply.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append($"{nameof(ChangeId)} = {ChangeId}");
            builder.Append($", {nameof(FileId)} = {FileId}");
            builder.Append($", {nameof(ChangeAtUtc)} = {ChangeAtUtc}");
            builder.Append($", {nameof(FilePath)} = {FilePath}");
            return true;
        }

        /// <summary>
        /// Determines whether two instances are not equal.
        /// </summary>
        /// <param name="left">The first instance to compare.</param>
        /// <param name="right">The second instance to compare.</param>
        /// <returns>True if instances are not equal, false otherwise.</returns>
        public static bool operator !=(FileSystemIndexChangeBatchInfo left, FileSystemIndexChangeBatchInfo right) => !(left == right);

        /// <summary>
        /// Determines whether two instances are equal.
        /// </summary>
        /// <param name="left">The first instance to compare.</param>
        /// <param name="right">The second instance to compare.</param>
        /// <returns>True if instances are equal, false otherwise.</returns>
        public static bool operator ==(FileSystemIndexChangeBatchInfo left, FileSystemIndexChangeBatchInfo right) => (left is null && right is null) || (left is not null && left.Equals(right));

        /// <summary>
        /// Computes the hash code for the instance based on its state.
        /// </summary>
        /// <returns>The hash code for the instance.</returns>
        public override int GetHashCode()
        {
            // Mixes exactly the members Equals compares, so equal instances hash alike. The
            // multiplications overflow by design and need an unchecked context.
            return ((((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<ulong?>.Default.GetHashCode(ChangeId)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FileId)) * -1521134295 + EqualityComparer<DateTime?>.Default.GetHashCode(ChangeAtUtc)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FilePath);
        }

        /// <summary>
        /// Determines whether the instance is equal to another object.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Any object of another type becomes null here and so compares unequal.
            return Equals(obj as FileSystemIndexChangeBatchInfo);
        }

        /// <summary>
        /// Determines whether the instance is equal to another instance.
        /// </summary>
        /// <param name="other">The other instance to compare with this instance.</param>
        /// <returns>True if the instances are equal, false otherwise.</returns>
        public virtual bool Equals(FileSystemIndexChangeBatchInfo other)
        {
            // Runtime types must match through EqualityContract, so a derived instance never
            // equals a base one holding the same values. Strings compare ordinally and
            // case-sensitively; DateTime compares ticks only, ignoring Kind.
            return ReferenceEquals(this, other) || (other is not null && EqualityContract == other.EqualityContract && EqualityComparer<ulong?>.Default.Equals(ChangeId, other.ChangeId) && EqualityComparer<string>.Default.Equals(FileId, other.FileId) && EqualityComparer<DateTime?>.Default.Equals(ChangeAtUtc, other.ChangeAtUtc) && EqualityComparer<string>.Default.Equals(FilePath, other.FilePath));
        }

        /// <summary>
        /// Creates a clone of the instance.
        /// </summary>
        /// <returns>A new instance with copied state.</returns>
        public virtual FileSystemIndexChangeBatchInfo Clone()
        {
            // Shallow copy; every member is a value type or an immutable string, so the copy
            // shares no mutable state.
            return new FileSystemIndexChangeBatchInfo(this);
        }

        /// <summary>
        /// Initializes a copy constructor for clone operations.
        /// </summary>
        /// <param name="other">The instance to copy from.</param>
        protected FileSystemIndexChangeBatchInfo(FileSystemIndexChangeBatchInfo other)
        {
            // other must not be null; Clone always passes this.
            ChangeId = other.ChangeId;
            FileId = other.FileId;
            ChangeAtUtc = other.ChangeAtUtc;
            FilePath = other.FilePath;
        }
    }
}
