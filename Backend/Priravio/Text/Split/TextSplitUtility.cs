/*
 * Splits a string into StringFragment pieces that carry their start and end offsets in the
 * original text and the kind of splitter that ended them. SplitSegments first cuts at line-break
 * characters. Any line longer than MaxLength is cut again at separator characters, and then into
 * fixed MaxLength chunks. MaxLengthMixed returns these pieces as they come. MaxLengthPreferred
 * packs consecutive pieces into joined fragments of at most MaxLength characters. A shared Context
 * keeps the original text so that AssertOffset can check each offset range against it as pieces
 * are produced.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Priravio.Text.Split;

/// <summary>
/// 文字列分割に関するユーティリティ
/// </summary>
internal class TextSplitUtility
{
    /// <summary>
    /// 分割配列
    /// </summary>
    private static readonly char[] Separators = ['\r', '\n', '\t', '，', '。', '.', ';', '；', '!', '！', '?', '？', ' ', ',', '、', '|'];


    /// <summary>
    /// 指定したオプションにより、引数で指定した文字列を分割します。
    /// </summary>
    /// <param name="text">分割文字列</param>
    /// <param name="splitOption">オプション</param>
    /// <returns>分割文字列</returns>
    public static IEnumerable<StringFragment> Split(string text, SplitOption splitOption) =>

        // 分割モードによって異なる発想となる。
        splitOption.SplitMode switch
        {
            // 区切り文字単位とサイズ単位の混合。区切り文字単位からします。
            SplitMode.MaxLengthMixed => SplitMixed(text, splitOption),

            SplitMode.MaxLengthPreferred => SplitPreferMaxLength(text, splitOption),

            _ => throw new ArgumentOutOfRangeException(),
        };

    /// <summary>
    /// 区切り文字列単位とサイズ単位での分割を行います。
    /// </summary>
    /// <param name="text">文字列</param>
    /// <param name="option">オプション</param>
    /// <returns>分割文字</returns>
    private static IEnumerable<StringFragment> SplitMixed(string text, SplitOption option)
    {
        // The Context must be built on the same text that is split, because every offset is
        // checked against Context.Text.
        var context = new Context(text, option);
        // Pieces are passed through unchanged, with no joining, and they are produced lazily as
        // the caller enumerates.
        foreach (var fragment in SplitSegments(text, context))
        {
            yield return fragment;
        }
    }
    
    /// <summary>
    /// 区切り文字列単位で分割した断片を、最大文字列数に収まるように結合します。
    /// </summary>
    /// <param name="text">文字列</param>
    /// <param name="option">オプション</param>
    /// <returns>分割文字</returns>
    private static IEnumerable<StringFragment> SplitPreferMaxLength(string text, SplitOption option)
    {
        // The array holds pieces waiting to be joined; count is the number held and length is
        // their total character count.
        var context = new Context(text, option);

        // 文字数指定の取得し、配列に展開する。
        var array = new StringFragment[option.MaxLength];

        // 配列添字と累計文字数
        var count = 0;
        var length = 0;

        // Worked example with MaxLength 10 and pieces of 4, 4 and 3 characters: 4 and 8 stay below
        // 10 and are stored. At 11 the two stored pieces are joined into 8 characters, and the
        // third piece starts a new run with length 3. The loop end then yields that run on its
        // own.
        foreach (var fragment in SplitSegments(text, context))
        {
            length += fragment.Length;
            // Staying strictly below MaxLength keeps count below the array size, since each stored
            // piece adds to length.
            if (length < option.MaxLength)
            {
                array[count++] = fragment;
                continue;
            }

            // ぴったり最大文字列数に達した場合
            if (length == option.MaxLength)
            {
                // The piece fills MaxLength by itself, so it is re-wrapped as a new fragment and
                // not joined.
                if (count == 0)
                {
                    context.AssertOffset(fragment.Text, fragment.Offset);
                    yield return new StringFragment(fragment.Text, fragment.Offset, fragment.Splitter);
                }
                else
                {
                    // The current piece is stored and included in the join (end index count),
                    // unlike the overflow case below, which leaves it out.
                    array[count] = fragment;
                    var value = Join(context, array, count);
                    context.AssertOffset(value.Text, value.Offset);
                    yield return value;
                }

                count = 0;
                length = 0;
                continue;
            }

            // 超過した場合は直前までを結合し、現在の断片から数え直す。
            var joined = Join(context, array, count - 1);
            context.AssertOffset(joined);
            yield return joined;
            array[0] = fragment;
            length = fragment.Length;
            count = 1;
        }

        // Pieces still held after the last input are joined and yielded.
        if (count > 0)
        {
            yield return Join(context, array, count - 1);
        }
    }

    /// <summary>
    /// 最大文字列数を超える断片を、区切り文字とサイズ単位で分割します。
    /// </summary>
    /// <param name="context">文脈</param>
    /// <param name="fragment">断片</param>
    /// <returns>分割された文字列</returns>
    private static IEnumerable<StringFragment> SplitLongFragment(Context context, StringFragment fragment)
    {
        // Pieces already within MaxLength are yielded as they are, and only longer pieces are cut
        // into chunks.
        foreach (var segment in SplitBySeparators(context, fragment))
        {
            if (segment.Length == 0)
            {
                continue;
            }

            if (segment.Text.Length <= context.Option.MaxLength)
            {
                context.AssertOffset(segment);
                yield return segment;
                continue;
            }

            // 最大文字列数ごとに切り出す。
            var index = 0;
            do
            {
                // The segment is longer than MaxLength here, so the first Substring call stays in
                // range.
                var chunk = segment.Text.Substring(index, context.Option.MaxLength);
                var text = Normalize(chunk);
                if (text.Length > 0)
                {
                    // Offsets are absolute: the segment's own Begin is added to the chunk
                    // position.
                    var offset = new Offset(segment.Offset.Begin + index, segment.Offset.Begin + index + chunk.Length);
                    context.AssertOffset(chunk, offset);
                    yield return new StringFragment(text, offset, Splitter.ByLength);
                }

                index += chunk.Length;
            }
            while (index + context.Option.MaxLength < segment.Length);

            // 残りを取り出す。
            if (index < segment.Length)
            {
                var rest = segment.Text.Substring(index);
                var offset = new Offset(segment.Offset.Begin + index, segment.Offset.Begin + index + rest.Length);
                context.AssertOffset(rest, offset);
                var text = Normalize(rest);
                if (text.Length > 0)
                {
                    // The final remainder is marked BySegment, while full chunks are marked
                    // ByLength.
                    yield return new StringFragment(text, offset, Splitter.BySegment);
                }
            }
        }
    }
        
    /// <summary>
    /// 区切り文字で分割します。
    /// </summary>
    /// <param name="context">文脈</param>
    /// <param name="fragment">断片</param>
    /// <returns>分割された文字列</returns>
    private static IEnumerable<StringFragment> SplitBySeparators(Context context, StringFragment fragment)
    {
        var text = fragment.Text;
        var offset = fragment.Offset;
        var index = 0;
        while (index < text.Length)
        {
            // Each piece runs from index up to and including the separator found, so the separator
            // stays at the end of the piece before it.
            var splitInfo = FindSplit(fragment, index);
            if (splitInfo.EndIndex == -1)
            {
                break;
            }

            // 区切り文字を含めて取り出す。
            var substring = text.Substring(index, splitInfo.EndIndex - index + splitInfo.SplitterLength);
            var value = Normalize(substring);
            if (value.Length > 0)
            {
                // Example: fragment "ab,cd" at offset 5 with a SplitterLength of 1 gives "ab," at
                // 5 to 8, and then the rest "cd" at 8 to 10.
                var partOffset = new Offset(offset.Begin + index, offset.Begin + index + substring.Length);
                context.AssertOffset(value, partOffset);
                yield return new StringFragment(value, partOffset, splitInfo.Splitter);
            }

            // The search resumes right after the separator.
            index = splitInfo.EndIndex + splitInfo.SplitterLength;
        }

        // Text after the last separator is yielded with BySegment.
        if (index < text.Length)
        {
            var rest = text.Substring(index);
            var value = Normalize(rest);
            var restOffset = new Offset(offset.Begin + index, offset.Begin + index + rest.Length);
            context.AssertOffset(value, restOffset);
            yield return new StringFragment(value, restOffset, Splitter.BySegment);
        }
    }

    /// <summary>
    /// 改行単位で分割し、長すぎる行はさらに分割します。
    /// </summary>
    /// <param name="text">分割文字列</param>
    /// <param name="context">文脈</param>
    /// <returns>分割された文字列</returns>
    private static IEnumerable<StringFragment> SplitSegments(string text, Context context)
    {
        // Lines get absolute offsets from SplitLines, and the inner splitters add the line's
        // Begin, so each yielded piece's offsets point into the original text.
        foreach (var line in SplitLines(text, context))
        {
            context.AssertOffset(line);
            foreach (var item in SplitIfTooLong(line, context))
            {
                context.AssertOffset(item);
                yield return item;
            }
        }
    }

    /// <summary>
    /// 改行文字で分割します。
    /// </summary>
    /// <param name="text">分割文字列</param>
    /// <param name="context">文脈</param>
    /// <returns>分割された文字列</returns>
    private static IEnumerable<StringFragment> SplitLines(string text, Context context)
    {
        var start = 0;
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (c != '\r' && c != '\n')
            {
                continue;
            }

            // A break that directly follows the previous one yields no piece.
            if (start != i)
            {
                // The line keeps its terminating break character, and its Splitter records which
                // break character it was.
                var end = i + 1;
                var line = text.Substring(start, end - start);
                var offset = new Offset(start, end);
                context.AssertOffset(line, offset);
                yield return new StringFragment(line, offset, new Splitter(c));
            }

            start = i + 1;
            i++;
        }

        // 最後の改行以降を取り出す。
        var restLength = text.Length - start;
        if (restLength != 0)
        {
            var offset = new Offset(start, text.Length);
            var rest = text.Substring(offset.Begin, restLength);
            context.AssertOffset(rest, offset);
            yield return new StringFragment(rest, offset, Splitter.ByLineBreak);
        }
    }

    /// <summary>
    /// 最大文字列数を超える場合のみ分割します。
    /// </summary>
    /// <param name="fragment">断片</param>
    /// <param name="context">文脈</param>
    /// <returns>分割された文字列</returns>
    private static IEnumerable<StringFragment> SplitIfTooLong(StringFragment fragment, Context context)
    {
        if (fragment.Length > context.Option.MaxLength)
        {
            foreach (var item in SplitLongFragment(context, fragment))
            {
                yield return item;
            }
        }
        else
        {
            yield return fragment;
        }
    }

    /// <summary>
    /// 配列の先頭から指定位置までの断片を結合します。
    /// </summary>
    /// <param name="context">文脈</param>
    /// <param name="array">断片の配列</param>
    /// <param name="end">最後の要素の位置</param>
    /// <returns>結合された断片</returns>
    private static StringFragment Join(Context context, StringFragment[] array, int end)
    {
        // Capacity is MaxLength because the callers only join runs totaling at most MaxLength
        // characters.
        var sb = new StringBuilder(context.Option.MaxLength);
        for (var i = 0; i <= end; i++)
        {
            var item = array[i];
            context.AssertOffset(item);
            sb.Append(item.Text);
        }

        var text = sb.ToString();

        // 分割階層での、最初の要素。
        var first = array[0];
        var last = array[end];
        // The joined span runs from the first piece's Begin to the last piece's End and takes the
        // last piece's Splitter. It assumes the pieces are adjacent in the source.
        var value2 = new StringFragment(text, new Offset(first.Offset.Begin, last.Offset.End), last.Splitter);
        context.AssertOffset(value2);
        return value2;
    }


    /// <summary>
    /// 指定位置以降で最初の区切り文字を探します。
    /// </summary>
    /// <param name="fragment">断片</param>
    /// <param name="startIndex">検索開始位置</param>
    /// <returns>分割情報</returns>
    private static SplitInfo FindSplit(StringFragment fragment, int startIndex)
    {
        var text = fragment.Text;
        // Returns the position of the first character from Separators at or after startIndex, or
        // -1 with the default char when there is none.
        var num = text.IndexOfAny(Separators, startIndex);
        if (num != -1)
        {
            var c = text[num];
            return new SplitInfo(num, c);
        }

        return new SplitInfo(-1, default(char));
    }
        
    /// <summary>
    /// 文字列をそのまま返します。
    /// </summary>
    /// <param name="s">文字列</param>
    /// <returns>文字列</returns>
    private static string Normalize(string s)
    {
        return s;
    }


    /// <summary>
    /// Holds the original text and option for a single Split call, so that each piece's offsets can
    /// be checked against the source.
    /// </summary>
    [DebuggerDisplay("Text={Text}")]
    private class Context
    {
        /// <summary>
        /// オプション
        /// </summary>
        public readonly SplitOption Option;

        /// <summary>
        /// テキスト
        /// </summary>
        public readonly string Text;

        /// <summary>
        /// 文脈
        /// </summary>
        /// <param name="text"></param>
        /// <param name="option"></param>
        public Context(string text, SplitOption option)
        {
            Text = text;
            Option = option;
        }

        /// <summary>
        /// オフセットの整合をチェック
        /// </summary>
        /// <param name="text"></param>
        /// <param name="offset"></param>
        public void AssertOffset(string text, Offset offset)
        {
            string value;
            try
            {
                // Only the range is checked: Substring throws when Begin or the length falls
                // outside Text. The text argument is not compared.
                value = Text.Substring(offset.Begin, offset.End - offset.Begin);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// オフセットの整合をチェック
        /// </summary>
        /// <param name="span"></param>
        public void AssertOffset(StringFragment span)
        {
            // オフセット値取得
            var offset = span.Offset;

            var i = offset.End - offset.Begin;
            string value;
            try
            {
                // Same range check for a fragment's own offsets; the exception is rethrown
                // unchanged.
                value = Text.Substring(offset.Begin, i);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
