/*
 * Holds the index state of each embedding type as one immutable dictionary and gives the class
 * value-style equality, hashing, printing and copying. Equality and hashing both combine the
 * runtime type contract with SourceStates, so an instance of a derived type that overrides
 * EqualityContract never equals a base instance.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Text;

namespace VeltaZa.Backend.AI.Semantic.Indexing;

/// <summary>
/// 聚合嵌入索引状态。
/// 追踪参与聚合的所有嵌入类型的索引状态。
/// </summary>
public class AggregatedEmbeddingIndexState : IEquatable<AggregatedEmbeddingIndexState>
{
    /// <summary>
    /// 所有参与聚合的嵌入类型状态。
    /// Key 为 EmbeddingDataType，Value 为各类型的索引状态。
    /// </summary>
    public ImmutableDictionary<EmbeddingDataType, EmbeddingIndexState> SourceStates { get; set; } = ImmutableDictionary<EmbeddingDataType, EmbeddingIndexState>.Empty;

    protected virtual Type EqualityContract => typeof(AggregatedEmbeddingIndexState);

    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append(nameof(AggregatedEmbeddingIndexState));
        sb.Append(" { ");
        // When PrintMembers reports it wrote members, a space is added so the output reads
        // "AggregatedEmbeddingIndexState { SourceStates = ... }".
        if (PrintMembers(sb))
        {
            sb.Append(' ');
        }

        sb.Append('}');

        return sb.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        // Throws instead of overflowing the stack if nested member printing recurses too deeply.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(nameof(SourceStates));
        builder.Append(" = ");
        builder.Append((object)SourceStates);

        return true;
    }

    public static bool operator !=(AggregatedEmbeddingIndexState? left, AggregatedEmbeddingIndexState? right) => !(left == right);
    /// <summary>
    /// A null left operand equals only a null right operand; otherwise the virtual Equals decides.
    /// </summary>
    public static bool operator ==(AggregatedEmbeddingIndexState? left, AggregatedEmbeddingIndexState? right) => left?.Equals(right) ?? (left is null && right is null);

    public override int GetHashCode() => EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<ImmutableDictionary<EmbeddingDataType, EmbeddingIndexState>>.Default.GetHashCode(SourceStates);

    public override bool Equals(object? obj) => Equals(obj as AggregatedEmbeddingIndexState);

    /// <summary>
    /// The default comparer compares ImmutableDictionary instances by reference, so two separate
    /// dictionaries with the same entries compare unequal.
    /// </summary>
    public virtual bool Equals(AggregatedEmbeddingIndexState? other) => (object)this == other || (other is not null && EqualityContract == other.EqualityContract && EqualityComparer<ImmutableDictionary<EmbeddingDataType, EmbeddingIndexState>>.Default.Equals(SourceStates, other.SourceStates));

    public virtual AggregatedEmbeddingIndexState Clone() => new AggregatedEmbeddingIndexState(this);

    /// <summary>
    /// Only the dictionary reference is copied; sharing it is harmless because it cannot be
    /// mutated, and assigning SourceStates on the copy leaves the original unchanged.
    /// </summary>
    protected AggregatedEmbeddingIndexState(AggregatedEmbeddingIndexState original) => SourceStates = original.SourceStates;

    public AggregatedEmbeddingIndexState()
    {
    }
}
