/*
 * Holds the option sets that decide how text is split into word tokens: a record of flags plus
 * four shared presets. Callers pick a preset or derive one with a with-expression, and record
 * equality makes two option sets with equal values compare equal.
 */
namespace VeltaZa.SearchEngine;

internal record SegmentMode {
    /// <summary>
    /// Same flags as Query except ApplyRank, which is the only difference between the two presets.
    /// </summary>
    public static readonly SegmentMode QueryRanked = new () {
        WordCorrectFix = false, IsQueryMode = true, SegmentNotPinyinAsCharWordToken = true, SegmentPinyin = true, SegmentEnglish = false, RemoveWindowsVolumeName = true,
        MergeType = WordTokenMergeType.RemoveAllDuplicate, ApplyRank = true,
    };

    public static readonly SegmentMode Query = new () {
        WordCorrectFix = false, IsQueryMode = true, SegmentNotPinyinAsCharWordToken = true, SegmentPinyin = true, SegmentEnglish = false, RemoveWindowsVolumeName = true,
        MergeType = WordTokenMergeType.RemoveAllDuplicate,
    };

    /// <summary>
    /// The only preset with IsQueryMode false; it also turns off char tokens for non-pinyin text
    /// and clears RemoveWindowsVolumeName.
    /// </summary>
    public static readonly SegmentMode PinyinOnly = new () {
        WordCorrectFix = false, IsQueryMode = false, SegmentNotPinyinAsCharWordToken = false, SegmentPinyin = true, SegmentEnglish = false, RemoveWindowsVolumeName = false,
        MergeType = WordTokenMergeType.RemoveAllDuplicate,
    };

    /// <summary>
    /// Query with SegmentPinyin turned off.
    /// </summary>
    public static readonly SegmentMode QueryWithoutPinyin = new () {
        WordCorrectFix = false, IsQueryMode = true, SegmentNotPinyinAsCharWordToken = true, SegmentPinyin = false, SegmentEnglish = false, RemoveWindowsVolumeName = true,
        MergeType = WordTokenMergeType.RemoveAllDuplicate,
    };

    public bool ApplyRank { get; set; }

    public bool WordCorrectFix { get; set; }

    public bool IsQueryMode { get; set; }

    public bool SegmentPinyin { get; set; }

    public bool SegmentNotPinyinAsCharWordToken { get; set; }

    public bool SegmentEnglish { get; set; }

    /// <summary>
    /// No preset sets this, so it stays false in all four.
    /// </summary>
    public bool RemoveSymbol { get; set; }

    /// <summary>
    /// Defaults to true; PinyinOnly is the only preset that sets it false.
    /// </summary>
    public bool RemoveWindowsVolumeName { get; set; } = true;

    public WordTokenMergeType MergeType { get; set; } = WordTokenMergeType.RemoveAllDuplicate;
}
