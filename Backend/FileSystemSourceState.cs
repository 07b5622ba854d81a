/*
 * Holds two immutable lists of file-system sources: the ones in use and the full set. Every setter
 * and the default constructor replace a default (uninitialized) array with Empty, and the getters
 * check again, so readers never get a default array. The paired accessor methods only forward to
 * the two properties. Equality, hashing, printing and Clone all go through the two backing fields
 * and a per-type equality contract, so a state can be copied and compared as a value.
 */
using VeltaZa.Backend.FileSystem;

internal class FileSystemSourceState : System.IEquatable<FileSystemSourceState> {
    /// <summary>
    /// Never left default by the constructors or setters, so it is always a real array, possibly
    /// empty.
    /// </summary>
    private System.Collections.Immutable.ImmutableArray<FileSystemSource> allSources;

    private System.Collections.Immutable.ImmutableArray<FileSystemSource> sources;

    /// <summary>
    /// Equals compares this value on both sides, so an instance of a derived type that overrides it
    /// never equals a base instance, even with the same arrays.
    /// </summary>
    protected virtual System.Type EqualityContract {
        get {
            return typeof(FileSystemSourceState);
        }
    }

    public System.Collections.Immutable.ImmutableArray<FileSystemSource> AllSources {
        get {
            // Falls back to Empty rather than returning a default array, whose members would throw
            // on use.
            if (!allSources.IsDefault) {
                return allSources;
            }
            return System.Collections.Immutable.ImmutableArray<FileSystemSource>.Empty;
        }
        set {
            // Assigning default stores Empty, so callers may pass an uninitialized array safely.
            allSources = value.IsDefault ? System.Collections.Immutable.ImmutableArray<FileSystemSource>.Empty : value;
        }
    }

    public System.Collections.Immutable.ImmutableArray<FileSystemSource> Sources {
        get {
            if (!sources.IsDefault) {
                return sources;
            }
            return System.Collections.Immutable.ImmutableArray<FileSystemSource>.Empty;
        }
        set {
            sources = value.IsDefault ? System.Collections.Immutable.ImmutableArray<FileSystemSource>.Empty : value;
        }
    }

    // the sources in use (not being removed), as the selectors read them (FileSystemSourceSelectors)
    public System.Collections.Immutable.ImmutableArray<FileSystemSource> GetSources() => Sources;

    // the sources as the loader sets them (FileSystemSourceStateLoader): those in use (not being removed), and all of them
    public void Directories_Set(System.Collections.Immutable.ImmutableArray<FileSystemSource> value) => Sources = value;

    /// <summary>
    /// Goes through the AllSources setter, so a default argument is stored as Empty.
    /// </summary>
    public void AllDirectories_Set(System.Collections.Immutable.ImmutableArray<FileSystemSource> value) => AllSources = value;

    // the sources as the sources' state service reads them (FileSystemSourceStateService)
    public System.Collections.Immutable.ImmutableArray<FileSystemSource> Directories_Items() => Sources;

    public System.Collections.Immutable.ImmutableArray<FileSystemSource> AllDirectories_Items() => AllSources;

    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append("FileSystemSourceState");
        builder.Append(" { ");
        // PrintMembers always returns true, giving for example "FileSystemSourceState { AllSources
        // = ..., Sources = ... }".
        if (this.PrintMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected virtual bool PrintMembers(System.Text.StringBuilder builder) {
        System.Collections.Immutable.ImmutableArray<FileSystemSource> value;
        // Throws InsufficientExecutionStackException instead of overflowing the stack if printing
        // recurses too deeply.
        global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("AllSources = ");
        global::System.Text.StringBuilder allSourcesBuilder = builder;
        value = this.AllSources;
        allSourcesBuilder.Append(value.ToString());
        builder.Append(", Sources = ");
        global::System.Text.StringBuilder sourcesBuilder = builder;
        value = this.Sources;
        sourcesBuilder.Append(value.ToString());
        return true;
    }

    public static bool operator !=(FileSystemSourceState left, FileSystemSourceState right) {
        return !(left == right);
    }

    public static bool operator ==(FileSystemSourceState left, FileSystemSourceState right) {
        // Reference check first: two nulls, or the same object, are equal without calling Equals.
        if ((object)left == (object)right)
            return true;
        // Left is null and right is not, so they differ; this also avoids a null dereference.
        if (left is null)
            return false;
        return left.Equals(right);
    }

    public virtual bool Equals(FileSystemSourceState other) {
        if ((object)this == (object)other) {
            return true;
        }
        if (other is null) {
            return false;
        }
        if (this.EqualityContract != other.EqualityContract) {
            return false;
        }
        // ImmutableArray equality compares the wrapped array reference, not the elements. Two
        // states built from separately created arrays with the same items are therefore unequal.
        if (!global::System.Collections.Generic.EqualityComparer<System.Collections.Immutable.ImmutableArray<FileSystemSource>>.Default.Equals(this.allSources, other.allSources)) {
            return false;
        }
        if (!global::System.Collections.Generic.EqualityComparer<System.Collections.Immutable.ImmutableArray<FileSystemSource>>.Default.Equals(this.sources, other.sources)) {
            return false;
        }
        return true;
    }

    public override bool Equals(object obj) {
        return Equals(obj as FileSystemSourceState);
    }

    public override int GetHashCode() {
        int hash;
        hash = global::System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(this.EqualityContract);
        // Each field is folded in by multiplying the running hash, so field order affects the
        // result. Equal states always hash alike because the same fields feed both methods.
        hash = (hash * -1521134295) + global::System.Collections.Generic.EqualityComparer<System.Collections.Immutable.ImmutableArray<FileSystemSource>>.Default.GetHashCode(this.allSources);
        hash = (hash * -1521134295) + global::System.Collections.Generic.EqualityComparer<System.Collections.Immutable.ImmutableArray<FileSystemSource>>.Default.GetHashCode(this.sources);
        return hash;
    }

    /// <summary>
    /// Copying the array structs shares the same underlying arrays, which cannot change, so the
    /// clone and the original stay independent.
    /// </summary>
    public virtual FileSystemSourceState Clone() {
        return new FileSystemSourceState(this);
    }

    protected FileSystemSourceState(FileSystemSourceState original) {
        allSources = original.allSources;
        sources = original.sources;
    }

    public FileSystemSourceState() {
        allSources = System.Collections.Immutable.ImmutableArray<FileSystemSource>.Empty;
        sources = System.Collections.Immutable.ImmutableArray<FileSystemSource>.Empty;
    }
}
