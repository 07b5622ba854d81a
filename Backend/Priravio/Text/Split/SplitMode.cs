namespace Priravio.Text.Split
{
    enum SplitMode
    {
        /// <summary>
        /// Split string to reach the shortest possible part length.
        /// </summary>
        MaxLengthMixed = 0,
        /// <summary>
        /// Split string to get maximum length per part.
        /// </summary>
        MaxLengthPreferred = 1
    }
}
