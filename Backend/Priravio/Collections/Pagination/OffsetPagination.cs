namespace Priravio.Collections.Pagination;

/// <summary>
/// Represents offset-based pagination parameters.
/// This class allows clients to retrieve a subset of data by specifying a skip count
/// and a take count, similar to LIMIT/OFFSET in SQL queries.
/// </summary>
/// <remarks>
/// Could also be used as: rows index, zero-based.
/// </remarks>
/// <example>
/// if TakeCount = 5 and SkipCount is 4 would be: 4, 9, 14 = pages 0, 1, 2
/// if TakeCount = 5 and SkipCount is 5 would be: 5, 10, 15 = pages 0, 1, 2
/// </example>
[System.Diagnostics.DebuggerDisplay("SkipCount = {SkipCount}, TakeCount = {TakeCount}")]
public class OffsetPagination : IPagination
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OffsetPagination"/> class.
    /// </summary>
    public OffsetPagination() { }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="OffsetPagination"/> class
    /// with the specified skip and take counts.
    /// </summary>
    /// <param name="takeCount">
    /// The maximum number of items to retrieve.
    /// Must be greater than or equal to 1.
    /// </param>
    /// <param name="skipCount">
    /// The number of items to skip from the start of the result set.
    /// Must be greater than or equal to 0.
    /// </param>
    /// <param name="maxTakeCount">
    /// An optional maximum value for <see cref="TakeCount"/> to prevent
    /// excessively large result sets. Default is 1000.
    /// </param>
    /// <exception cref="ArgumentException">
    /// Thrown when <paramref name="takeCount"/> is less than 1
    /// or greater than <paramref name="maxTakeCount"/>,
    /// or when <paramref name="skipCount"/> is less than 0.
    /// </exception>
    public OffsetPagination(int skipCount, int takeCount, int maxTakeCount = 1000)
    {
        // Zero is allowed here. For example, skipCount 10 with takeCount 5 covers zero-based rows
        // 10 to 14.
        if (skipCount < 0)
            throw new ArgumentException("skip must greater than 0", "skip");
        // Zero is rejected, so a constructed instance always takes at least one item.
        if (takeCount <= 0)
            throw new ArgumentException("takeCount must greater than 1", nameof(takeCount));
        // A maxTakeCount below 1 makes every takeCount fail here.
        if (takeCount > maxTakeCount)
            throw new ArgumentException($"takeCount must not exceed {maxTakeCount}", nameof(takeCount));

        // Setters are public, so the checks above only hold for this constructor, not for the
        // parameterless one or later assignments.
        SkipCount = skipCount;
        TakeCount = takeCount;
        MaxTakeCount = maxTakeCount;
    }

    /// <summary>
    /// Gets or sets the number of items to skip from the start of the result set.
    /// </summary>
    public int SkipCount { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of items to retrieve.
    /// </summary>
    public int TakeCount { get; set; }

    /// <summary>
    /// Gets or sets the maximum allowed value for <see cref="TakeCount"/>.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public int MaxTakeCount { get; private set; }
}
