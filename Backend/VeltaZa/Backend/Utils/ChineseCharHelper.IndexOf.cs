using System;

namespace VeltaZa.Backend.Utils
{
    /// <summary>
    /// The part of ChineseCharHelper that ContainsChinese calls: where the first character of ChinesePattern's range is, or -1.
    /// </summary>
    internal partial class ChineseCharHelper
    {
        private static int IndexOfChinese(ReadOnlySpan<char> text)
        {
            return text.IndexOfAnyInRange('\u4E00', '\u9FFF');
        }
    }
}
