namespace Study.SearchEngine.Indexing
{
    internal static class EnumUtility
    {
        /// <summary>Whether every bit of <paramref name="flag"/> is set in <paramref name="value"/>.</summary>
        public static bool HasFlag(RecognitionFlags value, RecognitionFlags flag)
        {
            return (value & flag) == flag;
        }
    }
}
