namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// 索引字段的分析方式: the text analyzed into words, or into its pinyin, or into its pinyin initials.
    /// </summary>
    internal enum FieldIndexMode
    {
        Analyzed,
        AnalyzedPinYin,
        AnalyzedPinYinAcronym
    }
}
