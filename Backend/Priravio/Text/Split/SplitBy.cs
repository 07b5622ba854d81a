namespace Priravio.Text.Split
{
    /// <summary>
    /// None is 0, so a default or unset SplitBy means no split; the other members take 1 upward in
    /// declaration order.
    /// </summary>
    enum SplitBy
    {
        /// <summary>
        /// No split.
        /// </summary>
        None = 0,
        /// <summary>
        /// Split by a single character.
        /// </summary>
        ByChar,
        /// <summary>
        /// Split by string.
        /// </summary>
        ByString,
        /// <summary>
        /// Split by length.
        /// </summary>
        ByLength,
        /// <summary>
        /// Split by segment.
        /// </summary>
        BySegment,
        /// <summary>
        /// Split by lines.
        /// </summary>
        ByLineBreak
    }
}
