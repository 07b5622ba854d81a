// Stand-in for Collections.Pooled.ClearMode: whether a PooledList clears its items before the buffer goes back to the pool.
namespace Collections.Pooled;

public enum ClearMode
{
    /// <summary>Clear when the item type holds references (as the package does).</summary>
    Auto = 0,

    /// <summary>Always clear.</summary>
    Always = 1,

    /// <summary>Never clear.</summary>
    Never = 2,
}
