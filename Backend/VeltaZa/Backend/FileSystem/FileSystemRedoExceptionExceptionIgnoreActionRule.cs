/*
 * Gives a class record-style value equality over a single FileSystemRedoExceptionContext.
 * Equality, hashing and the text form all go through that context and through EqualityContract, so
 * two instances are equal only when their runtime contract types match and their contexts are
 * equal. With() copies through the protected copy constructor, which derived types can extend to
 * carry their own state.
 */
using System.Text;

namespace VeltaZa.Backend.FileSystem
{
    internal class AddFileSystemIgnoreAction : IEquatable<AddFileSystemIgnoreAction>
    {
        private readonly FileSystemRedoExceptionContext context;

        [NonSerialized]
        private string? description;

        /// <summary>
        /// Compared in Equals and mixed into the hash, so a derived type that overrides this never
        /// equals a base instance holding the same context.
        /// </summary>
        protected virtual Type EqualityContract => typeof(AddFileSystemIgnoreAction);

        public FileSystemRedoExceptionContext Entity
        {
            get => context;
            init => context = value;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(nameof(AddFileSystemIgnoreAction));
            sb.Append(" { ");
            // ToStringCore returns true after writing its member, which adds the space before the
            // closing brace, giving "AddFileSystemIgnoreAction { Entity = x }".
            if (ToStringCore(sb))
                sb.Append(' ');
            sb.Append('}');

            return sb.ToString();
        }

        protected virtual bool ToStringCore(StringBuilder sb)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack if
            // formatting Entity recurses too deeply.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            sb.Append("Entity = ");
            sb.Append(Entity);
            return true;
        }

        public static bool operator !=(AddFileSystemIgnoreAction left, AddFileSystemIgnoreAction right)
        {
            return !(left == right);
        }

        public static bool operator ==(AddFileSystemIgnoreAction left, AddFileSystemIgnoreAction right)
        {
            if (left is null)
                return right is null;

            return left.Equals(right);
        }

        public override int GetHashCode()
        {
            // A null context hashes to zero through the default comparer, so the result then
            // depends only on the contract type.
            return EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<FileSystemRedoExceptionContext>.Default.GetHashCode(context);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AddFileSystemIgnoreAction);
        }

        public virtual bool Equals(AddFileSystemIgnoreAction other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (EqualityContract != other.EqualityContract)
                return false;

            return EqualityComparer<FileSystemRedoExceptionContext>.Default.Equals(context, other.context);
        }

        public virtual AddFileSystemIgnoreAction With()
        {
            return new AddFileSystemIgnoreAction(this);
        }

        protected AddFileSystemIgnoreAction(AddFileSystemIgnoreAction other)
        {
            context = other.context;
        }

        public AddFileSystemIgnoreAction()
        {
        }
    }
}
