/*
 * Helpers for lists of WordToken produced by tokenizing text. They order tokens by Position,
 * breaking ties by placing the longer span first, so a containing span comes before the spans
 * inside it. They rebuild text from token words to assert a merge, prune overlapping spans into a
 * sorted list, filter and deduplicate tokens, and map between PanGu's WordType and TokenCategory.
 * ToSortedList relies on the private containment helpers Contains, ContainsEqual, IsFullyCovered,
 * CanAdd and CanAddStrict. Deduplicate passes its map to Sort, and Build finishes with
 * EnsureSorted. Category predicates such as IsDerived, IsSearchable and IsAlphabetic back the
 * filters and call one another.
 */
#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Collections.Pooled;
using PanGu;
using Priravio.Diagnostics;
using VeltaZa.Common;

namespace VeltaZa.SearchEngine
{
    /// <summary>
    /// <see cref="WordToken"/> 实用工具
    /// </summary>
    internal static partial class WordTokenUtility
    {
        /// <summary>
        /// Scans adjacent pairs once. If nothing is out of order, the caller's own list is returned
        /// with no allocation. Otherwise the result is a deferred ordering by Position, then by
        /// descending EndPosition. The scan compares Position alone, so tokens with equal positions
        /// count as sorted whatever their EndPosition order.
        /// </summary>
        public static IEnumerable<WordToken> EnsureSorted(IList<WordToken> tokens)
        {
            for (var i = 0; i + 1 < tokens.Count; i++)
            {
                if (tokens[i + 1].Position < tokens[i].Position)
                    return tokens.OrderBy(t => t.Position).ThenByDescending(t => t.EndPosition);
            }
            return tokens;
        }

        /// <summary>
        /// Deferred ordering with no sortedness check. For spans (3,4), (0,2), (0,5) it yields
        /// (0,5), (0,2), (3,4).
        /// </summary>
        public static IEnumerable<WordToken> Sort(IEnumerable<WordToken> tokens)
        {
            return tokens.OrderBy(t => t.Position).ThenByDescending(t => t.EndPosition);
        }

        /// <summary>
        /// Text shorter than three characters, or containing a character StringUtility treats as
        /// special, is rejected. Anything else returns true. For example, "ab" is false and "abc"
        /// is true.
        /// </summary>
        public static bool IsMapper(string text)
        {
            if (text.Length < 3)
            {
                return false;
            }
            if (StringUtility.ContainsSpecialCharacter(text))
            {
                return false;
            }
            if (text.Length <= 6)
            {
                return true;
            }
            StringUtility.Normalize(ref text);
            return true;
        }

        /// <summary>
        /// Derives the merge type from the options themselves.
        /// </summary>
        public static void AssertMergeResult(string rawText, IReadOnlyCollection<WordToken> tokens, WordTokenMergeOptions options)
            => AssertMergeResult(rawText, tokens, options, options.GetMergeType());

        /// <summary>
        /// Uses the default options with an explicit merge type.
        /// </summary>
        public static void AssertMergeResult(string rawText, IReadOnlyCollection<WordToken> tokens, WordTokenMergeType mergeType)
            => AssertMergeResult(rawText, tokens, WordTokenMergeOptions.Default, mergeType);

        /// <summary>
        /// Rebuilds text from the tokens and asserts that it reproduces rawText. With
        /// IgnorePosition, the merge length is the largest token EndPosition, and a shorter result
        /// need only be a substring of rawText. Otherwise the length is rawText.Length, and a
        /// shorter result must equal rawText with its whitespace trimmed.
        /// </summary>
        public static void AssertMergeResult(string rawText, IReadOnlyCollection<WordToken> tokens,
            WordTokenMergeOptions options, WordTokenMergeType mergeType)
        {
            TextToPositionMap.SearchPosition(rawText, options, out var posIndex);
            var ignorePosition = mergeType.HasFlag(WordTokenMergeType.IgnorePosition);
            var maxLength = ignorePosition ? Max(tokens) : rawText.Length;
            // A positive posIndex passes the first posIndex + 1 characters as the start text. For
            // example, posIndex 2 on "ab cd" gives "ab ". Zero or a negative value passes null.
            var startText = posIndex > 0 ? rawText.Substring(0, posIndex + 1) : null;
            var s = Merge(tokens, maxLength, startText);
            if (ignorePosition)
                Assertion.Assert(s.Length == rawText.Length ? s == rawText : rawText.Contains(s), $"Assert failed: Merge, ‘{rawText}’, actual: '{s}'");
            else
                Assertion.Assert(s.Length == rawText.Length ? s == rawText : rawText.Trim() == s, $"Assert failed: Merge, ‘{rawText}’, actual: '{s}'");
        }

        /// <summary>
        /// Concatenates words in enumeration order, with no separators and no use of positions.
        /// Overlapping tokens therefore repeat characters: "ab" at 0..2 followed by "b" at 1..2
        /// gives "abb".
        /// </summary>
        public static string Merge<TWordList>(TWordList wordList) where TWordList : IEnumerable<WordToken>
        {
            return string.Concat(wordList.Select(t => t.Word));
        }

        /// <summary>
        /// Merges up to the furthest token end with no start text.
        /// </summary>
        public static string MergeAll<TWordList>(TWordList wordList) where TWordList : IEnumerable<WordToken>
        {
            return Merge(wordList, Max(wordList), null);
        }

        /// <summary>
        /// Enumerable.Max throws InvalidOperationException on an empty sequence, so callers that
        /// reach it need at least one token.
        /// </summary>
        public static int Max<TWordList>(TWordList wordL) where TWordList : IEnumerable<WordToken>
        {
            return wordL.Max(t => t.EndPosition);
        }

        /// <summary>
        /// A single-token text is judged by that token alone. With several tokens, numeric, symbol
        /// and space tokens may sit beside alphabetic ones; these three are matched by exact
        /// category value. For example, English, Space and Numeric tokens for "abc 123" qualify.
        /// </summary>
        private static bool IsAlphabeticText(TokenizedText text)
        {
            if (text.Count == 1)
                return text.GetToken(0).IsAlphabetic();
            return text.GetEffectiveTokens().All(t =>
            {
                if (t.IsAlphabetic())
                    return true;
                var category = t.Category;
                return category == TokenCategory.Numeric || category == TokenCategory.Symbol || category == TokenCategory.Space;
            });
        }

        /// <summary>
        /// Returns the array itself when the skip count is zero, which saves a Skip wrapper. The
        /// array overload of GetSkipCount here returns zero, so the array is what comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IEnumerable<WordToken> SkipLeading(this WordToken[] tokens)
        {
            var count = tokens.GetSkipCount();
            if (count == 0)
                return tokens;
            return tokens.Skip(count);
        }

        /// <summary>
        /// The text's tokens after any leading ones are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IEnumerable<WordToken> GetEffectiveTokens(this TokenizedText text)
        {
            return SkipLeading(text.Tokens);
        }

        /// <summary>
        /// Reports zero leading tokens to skip for a tokenized text.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetSkipCount(this TokenizedText text)
        {
            return 0;
        }

        /// <summary>
        /// Reports zero leading tokens to skip for a token array.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetSkipCount(this WordToken[] tokens)
        {
            return 0;
        }

        /// <summary>
        /// Reports zero leading tokens to skip for a token list.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetSkipCount(this IList<WordToken> tokens)
        {
            return 0;
        }

        /// <summary>
        /// Forwards the text's token array to the generic overload.
        /// </summary>
        public static List<WordToken> ToSortedList(this TokenizedText text, int start = 0, bool strict = false)
        {
            return ToSortedList<WordToken[]>(text.Tokens, start, strict);
        }

        /// <summary>
        /// Orders the tokens with WordTokenComparer, then walks from start, asking CanAddStrict or
        /// CanAdd whether each token survives. A token whose span equals the previous token's span
        /// in comparer order is skipped, so only the first of such a run is tested. Tokens before
        /// start are never added, but they still take part in the containment checks, because both
        /// helpers scan the whole sorted list.
        /// </summary>
        public static List<WordToken> ToSortedList<TWordList>(this TWordList tokens, int start = 0, bool strict = false) where TWordList : IList<WordToken>
        {
            // The pooled copy is disposed when the method returns; only the new List escapes.
            using var sorted = tokens.OrderBy(t => t, WordTokenComparer.Instance).ToPooledList();
            var list = new List<WordToken>(sorted.Count);
            if (strict)
            {
                for (var i = start; i < sorted.Count; i++)
                {
                    var token = sorted[i];
                    if (i > start && ContainsEqual(token, sorted[i - 1]))
                        continue;
                    if (CanAddStrict(i, sorted, token, list))
                        list.Add(token);
                }
            }
            else
            {
                for (var i = start; i < sorted.Count; i++)
                {
                    var token = sorted[i];
                    if (i > start && ContainsEqual(token, sorted[i - 1]))
                        continue;
                    if (CanAdd(in i, sorted, token))
                        list.Add(token);
                }
            }
            // Drops zero-length tokens at position 0 and returns a new List ordered by the same
            // comparer.
            return list.Where(t => !IsEmptyAtStart(t)).OrderBy(t => t, WordTokenComparer.Instance).ToList();
        }

        #region Implement
        /// <summary>
        /// True only for a non-null token spanning 0..0. A zero-length token at position 3 is kept.
        /// </summary>
        private static bool IsEmptyAtStart(WordToken token)
        {
            if (token == null || token.Position != 0)
                return false;
            return token.EndPosition == 0;
        }

        /// <summary>
        /// Refuses the token when a token with a different span contains it and that container is
        /// not listed in result, or when the token itself is listed. IsListed reports false, so a
        /// token survives only if no other token with a different span encloses it. For (0,4),
        /// (0,2), (2,4), only (0,4) is kept.
        /// </summary>
        private static bool CanAddStrict<TWordList>(int index, TWordList tokens, WordToken token, List<WordToken> result) where TWordList : IList<WordToken>
        {
            var loop = 0;
            for (var i = 0; i < tokens.Count; i++)
            {
                if (i == index)
                    continue;
                // The loop counter is compared against ten times the list size.
                if (loop++ == tokens.Count * 10)
                    return true;
                var other = tokens[i];
                if (ContainsEqual(token, other))
                    continue;
                if (Contains(other, token) && !IsListed(other, result))
                    return false;
                if (IsListed(token, result))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reports false for every token and list.
        /// </summary>
        private static bool IsListed<TWordList>(WordToken token, TWordList tokens) where TWordList : IList<WordToken>
        {
            return false;
        }

        /// <summary>
        /// Compares spans only. "ab" and "AB" both at 0..2 count as equal.
        /// </summary>
        private static bool ContainsEqual(WordToken left, WordToken right)
        {
            return left.Position == right.Position && left.EndPosition == right.EndPosition;
        }

        /// <summary>
        /// The first other token related by containment decides. If it contains this token, equal
        /// spans included, the token is kept only when that container is fully covered and the
        /// token itself is not. If this token contains the other, the token is kept only when it is
        /// not fully covered. A token with no such relation is kept. For (0,4), (0,2), (2,4), the
        /// parts are kept and (0,4) is dropped.
        /// </summary>
        private static bool CanAdd<TWordList>(in int index, TWordList tokens, WordToken token) where TWordList : IList<WordToken>
        {
            var loop = 0;
            for (var i = 0; i < tokens.Count; i++)
            {
                // The counter is checked against ten times the list size before the token's own
                // index is skipped.
                if (loop++ == tokens.Count * 10)
                    return true;
                if (i == index)
                    continue;
                var other = tokens[i];
                if (Contains(other, token))
                {
                    if (!IsFullyCovered(tokens, other))
                        return false;
                    return !IsFullyCovered(tokens, token);
                }
                if (Contains(token, other))
                    return !IsFullyCovered(tokens, token);
            }
            return true;
        }

        /// <summary>
        /// Starts end at token.Position and raises it to the furthest EndPosition of any token
        /// inside the span, excluding tokens with the same span. The result is true when end
        /// reaches token.EndPosition. Only the furthest end matters, so (0,6) with inner (0,2) and
        /// (4,6) counts as covered. A token with no inner tokens is covered only if it has zero
        /// length.
        /// </summary>
        private static bool IsFullyCovered<TWordList>(TWordList tokens, WordToken token) where TWordList : IList<WordToken>
        {
            var end = token.Position;
            for (var i = 0; i < tokens.Count; i++)
            {
                var other = tokens[i];
                if (ContainsEqual(token, other))
                    continue;
                if (!Contains(token, other))
                    continue;
                if (other.EndPosition > end)
                    end = other.EndPosition;
            }
            return end == token.EndPosition;
        }

        /// <summary>
        /// Inclusive at both ends, so tokens with equal spans contain each other.
        /// </summary>
        private static bool Contains(WordToken outer, WordToken inner)
        {
            return outer.Position <= inner.Position && outer.EndPosition >= inner.EndPosition;
        }
        #endregion

        /// <summary>
        /// Keeps tokens that IsSearchable accepts.
        /// </summary>
        public static TokenizedText FilterSearchable(this TokenizedText text)
        {
            return Filter(text, t => t.IsSearchable());
        }

        /// <summary>
        /// Drops derived tokens and words that are a single backslash or slash, each only when the
        /// options ask for it.
        /// </summary>
        public static TokenizedText Filter(this TokenizedText text, TokenFilterOptions options)
        {
            return Filter(text, t =>
            {
                if (options.ExcludeDerived() && t.IsDerived())
                    return false;
                if (options.ExcludeSlash() && (t.Word == "\\" || t.Word == "/"))
                    return false;
                return true;
            });
        }

        /// <summary>
        /// When the predicate removes nothing, the same TokenizedText instance comes back.
        /// Otherwise a new one is built from the original text and the kept tokens.
        /// </summary>
        public static TokenizedText Filter(this TokenizedText text, Func<WordToken, bool> predicate)
        {
            var tokens = text.Tokens.Where(predicate).ToArray();
            if (tokens.Length != text.Count)
                return new TokenizedText(text.GetText(), tokens);
            return text;
        }

        /// <summary>
        /// Returns an empty TokenizedText for null or empty input. A token flagged Preserved or
        /// Required, or with an Expanded or PinyinBoth category bit, is always kept. Any other
        /// token is dropped when text does not contain its word, using ordinal, case-sensitive
        /// Contains. It is also dropped when the same exact word was already kept. Kept tokens stay
        /// in input order and then pass through EnsureSorted.
        /// </summary>
        public static TokenizedText Build(string text, IList<WordToken> tokens, PinyinConverter converter)
        {
            if (tokens == null || tokens.Count == 0)
                return new TokenizedText();
            var groups = tokens.GroupBy(t => t.Word.ToUpperInvariant())
                .Where(g => g.Any())
                .ToDictionary(g => g.Key, StringComparer.OrdinalIgnoreCase);
            var words = new HashSet<string>(tokens.Count);
            var list = new List<WordToken>(tokens.Count);
            var pinyins = new string[tokens.Count][];
            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                var flags = token.Flags;
                var category = token.Category;
                var word = token.Word;
                if ((flags & WordTokenFlags.Preserved) == 0 && (flags & WordTokenFlags.Required) == 0
                    && (category & TokenCategory.Expanded) == 0 && (category & TokenCategory.PinyinBoth) == 0)
                {
                    if (groups.ContainsKey(word) && !text.Contains(word))
                        continue;
                    // The set uses the default comparer, so "App" and "app" are distinct words.
                    if (words.Contains(word))
                        continue;
                    words.Add(word);
                }
                pinyins[i] = converter.GetPinyins(token.Word);
                list.Add(token);
            }
            return new TokenizedText(text, EnsureSorted(list).ToArray());
        }

        /// <summary>
        /// Returns null when nothing changed, so the caller can keep its array. Otherwise it
        /// returns the survivors ordered by Position, longer span first.
        /// </summary>
        public static WordToken[]? Deduplicate(WordToken[] tokens, WordTokenCompareMode mode)
        {
            // The cast selects the private overload that also reports the number of changes.
            var map = Deduplicate((IList<WordToken>)tokens, mode, out var changes);
            if (changes == 0)
                return null;
            return Sort(map.Values).ToArray();
        }

        /// <summary>
        /// Same as the array overload, for any list.
        /// </summary>
        public static WordToken[]? Deduplicate(IList<WordToken> tokens, WordTokenCompareMode mode)
        {
            var map = Deduplicate(tokens, mode, out var changes);
            if (changes == 0)
                return null;
            return Sort(map.Values).ToArray();
        }

        /// <summary>
        /// Keys tokens by WordTokenEqualityComparer in the given mode and counts each change.
        /// Zero-length tokens are dropped. The first of several equal tokens is kept. A later
        /// duplicate with a different category replaces the stored value with a token whose
        /// Category and Flags are the OR of both.
        /// </summary>
        private static Dictionary<WordToken, WordToken> Deduplicate(IList<WordToken> tokens, WordTokenCompareMode mode, out int changes)
        {
            var comparer = new WordTokenEqualityComparer(mode);
            var map = new Dictionary<WordToken, WordToken>(tokens.Count, comparer);
            changes = 0;
            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                if (token.Position == token.EndPosition)
                {
                    changes++;
                    continue;
                }
                var word = token.Word.Trim();
                // A word with surrounding whitespace becomes a trimmed copy whose span shrinks by
                // the whitespace on each side. For example, " ab " at 3..7 becomes "ab" at 4..6. A
                // whitespace-only word trims to empty and is handled as an ordinary token.
                if (word.Length != token.Word.Length && word.Length > 0)
                {
                    var offset = token.Word.Length - token.Word.TrimStart().Length;
                    var trailing = token.Word.Length - token.Word.TrimEnd().Length;
                    var trimmed = new WordToken(word, offset + token.Position, token.EndPosition - trailing, token.Pos, token.Frequency, token.Category, token.Flags, null);
                    // If an equal token is already stored, the trimmed copy is discarded, but it
                    // still counts as a change.
                    if (!map.TryGetValue(trimmed, out _))
                        map[trimmed] = trimmed;
                    changes++;
                    continue;
                }
                if (!map.TryGetValue(token, out var existing))
                {
                    map[token] = token;
                    continue;
                }
                changes++;
                // The dictionary keeps its original key and only the value is replaced, so Values
                // yields the merged token.
                if (existing.Category != token.Category)
                    map[token] = new WordToken(token.Word, token.Position, token.EndPosition, token.Pos, token.Frequency,
                        existing.Category | token.Category, existing.Flags | token.Flags, null);
            }
            return map;
        }

        /// <summary>
        /// Writes accepted PanGu words into tokens from index 0 and returns how many were written.
        /// Words longer than maxLength are skipped, as are symbol words that are blank. The array
        /// must have room for every accepted word.
        /// </summary>
        private static int FillTokens(SuperLinkedList<WordInfo> words, WordToken[] tokens, int maxLength)
        {
            var count = 0;
            foreach (var wordInfo in words)
            {
                var word = ((WordAttribute)wordInfo).Word;
                if (word.Length > maxLength)
                    continue;
                if (wordInfo.WordType == WordType.Symbol && string.IsNullOrWhiteSpace(word))
                    continue;
                tokens[count] = ToWordToken(wordInfo, count);
                count++;
            }
            return count;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static WordToken ToWordToken(WordInfo wordInfo, int index)
        {
            return new WordToken(wordInfo, true, 0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TokenCategory ToCategory(WordInfo wordInfo)
        {
            return ToCategory(wordInfo.WordType);
        }

        /// <summary>
        /// Maps each named WordType to the TokenCategory of the same name. Any other value becomes
        /// None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TokenCategory ToCategory(WordType wordType)
        {
            switch (wordType)
            {
                case WordType.None:
                    return TokenCategory.None;
                case WordType.English:
                    return TokenCategory.English;
                case WordType.SimplifiedChinese:
                    return TokenCategory.SimplifiedChinese;
                case WordType.TraditionalChinese:
                    return TokenCategory.TraditionalChinese;
                case WordType.Numeric:
                    return TokenCategory.Numeric;
                case WordType.Symbol:
                    return TokenCategory.Symbol;
                case WordType.Space:
                    return TokenCategory.Space;
                case WordType.Synonym:
                    return TokenCategory.Synonym;
                default:
                    return TokenCategory.None;
            }
        }

        /// <summary>
        /// Classifies by the first character only. "a1" is English, "1a" is Numeric, and null or
        /// empty is None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TokenCategory GetCategory(string text)
        {
            if (string.IsNullOrEmpty(text))
                return TokenCategory.None;
            var ch = text[0];
            return GetCategory(in ch);
        }

        /// <summary>
        /// Tests bits, so category may combine several kinds. For example, 'x' against
        /// English|Numeric is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsCategory(in char ch, in TokenCategory category)
        {
            return (category & GetCategory(in ch)) != 0;
        }

        /// <summary>
        /// ASCII letters are English, and letters in U+4E00..U+9FFF are SimplifiedChinese.
        /// Everything except ASCII digits, including space, 'é' and full-width digits, is Symbol.
        /// This method never returns Space or TraditionalChinese.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TokenCategory GetCategory(in char ch)
        {
            if (ch >= 'a' && ch <= 'z')
                return TokenCategory.English;
            if (ch >= 'A' && ch <= 'Z')
                return TokenCategory.English;
            if (char.IsLetter(ch) && ch >= 0x4E00 && ch <= 0x9FFF)
                return TokenCategory.SimplifiedChinese;
            if (ch < '0' || ch > '9')
                return TokenCategory.Symbol;
            return TokenCategory.Numeric;
        }

        /// <summary>
        /// Reverses ToCategory, and both pinyin-English kinds become English. The switch matches
        /// exact values, so combined flag values fall to None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static WordType ToWordType(TokenCategory category)
        {
            switch (category)
            {
                case TokenCategory.None:
                    return WordType.None;
                case TokenCategory.English:
                    return WordType.English;
                case TokenCategory.SimplifiedChinese:
                    return WordType.SimplifiedChinese;
                case TokenCategory.TraditionalChinese:
                    return WordType.TraditionalChinese;
                case TokenCategory.Numeric:
                    return WordType.Numeric;
                case TokenCategory.Symbol:
                    return WordType.Symbol;
                case TokenCategory.Space:
                    return WordType.Space;
                case TokenCategory.Synonym:
                    return WordType.Synonym;
                case TokenCategory.PinyinBoth:
                case TokenCategory.PinyinEnglish:
                    return WordType.English;
                default:
                    return WordType.None;
            }
        }

        /// <summary>
        /// Derived categories are never searchable. Numbers need more than one character, so "7" is
        /// not searchable and "42" is. The listed kinds are excluded only on an exact match, so
        /// other combined values are searchable.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsSearchable(this WordToken token)
        {
            var category = token.Category;
            if (category.IsDerived())
                return false;
            switch (category)
            {
                case TokenCategory.Numeric:
                    return token.Word.Length > 1;
                case TokenCategory.Symbol:
                case TokenCategory.Space:
                case TokenCategory.Synonym:
                case TokenCategory.PinyinEnglish:
                case TokenCategory.Expanded:
                    return false;
                default:
                    return true;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsAlphabetic(this WordToken token)
        {
            return IsAlphabetic(token.Category);
        }

        /// <summary>
        /// Exact values are checked first. Combined values are then tested for English, PinyinBoth,
        /// PinyinEnglish, PinyinInitial or Expanded, so Expanded counts as alphabetic.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsAlphabetic(this TokenCategory category)
        {
            switch (category)
            {
                case TokenCategory.English:
                case TokenCategory.Pinyin:
                case TokenCategory.PinyinInitial:
                case TokenCategory.PinyinBoth:
                case TokenCategory.PinyinEnglish:
                    return true;
            }
            return EnumUtility.HasFlag(category, TokenCategory.English)
                || EnumUtility.HasFlag(category, TokenCategory.PinyinBoth)
                || EnumUtility.HasFlag(category, TokenCategory.PinyinEnglish)
                || EnumUtility.HasFlag(category, TokenCategory.PinyinInitial)
                || EnumUtility.HasFlag(category, TokenCategory.Expanded);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsDerived(this WordToken token)
        {
            return IsDerived(token.Category);
        }

        /// <summary>
        /// Exact pinyin or Expanded values are derived. Combined values are tested only for
        /// PinyinBoth, PinyinInitial and Expanded.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsDerived(this TokenCategory category)
        {
            switch (category)
            {
                case TokenCategory.Pinyin:
                case TokenCategory.PinyinInitial:
                case TokenCategory.PinyinBoth:
                case TokenCategory.PinyinEnglish:
                case TokenCategory.Expanded:
                    return true;
            }
            return EnumUtility.HasFlag(category, TokenCategory.PinyinBoth)
                || EnumUtility.HasFlag(category, TokenCategory.PinyinInitial)
                || EnumUtility.HasFlag(category, TokenCategory.Expanded);
        }

        public static bool IsPinyinInitial(this WordToken token)
        {
            return IsPinyinInitial(token.Category);
        }

        /// <summary>
        /// Enum.HasFlag is true when every bit of PinyinInitial is set, so combined values qualify.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsPinyinInitial(this TokenCategory category)
        {
            if (category == TokenCategory.PinyinInitial)
                return true;
            return category.HasFlag(TokenCategory.PinyinInitial);
        }

        /// <summary>
        /// A null token counts as empty; otherwise WordToken.IsEmpty decides.
        /// </summary>
        public static bool IsNullOrEmpty([NotNullWhen(true)] this WordToken token)
        {
            if (token != null)
                return token.IsEmpty();
            return true;
        }

        public static bool IsNotNull([NotNullWhen(true)] this WordToken token)
        {
            return token != null;
        }

        public static bool IsPinyin(this WordToken token)
        {
            return IsPinyin(token.Category);
        }

        /// <summary>
        /// True for Pinyin itself or any value carrying all of its bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsPinyin(this TokenCategory category)
        {
            if (category == TokenCategory.Pinyin)
                return true;
            return category.HasFlag(TokenCategory.Pinyin);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsChinese(this WordToken token)
        {
            return IsChinese(token.Category);
        }

        /// <summary>
        /// Any of the three Chinese kinds, whether as an exact value or as bits within a
        /// combination.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsChinese(this TokenCategory category)
        {
            switch (category)
            {
                case TokenCategory.SimplifiedChinese:
                case TokenCategory.TraditionalChinese:
                case TokenCategory.Chinese:
                    return true;
            }
            return category.HasFlag(TokenCategory.Chinese)
                || category.HasFlag(TokenCategory.SimplifiedChinese)
                || category.HasFlag(TokenCategory.TraditionalChinese);
        }

        /// <summary>
        /// Matches exact values only, so None and combined values are terms. Unlike IsSearchable,
        /// derived pinyin and single digits are terms here, and Ignored is not.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsTerm(this TokenCategory category)
        {
            switch (category)
            {
                case TokenCategory.Numeric:
                case TokenCategory.Symbol:
                case TokenCategory.Space:
                case TokenCategory.Synonym:
                case TokenCategory.PinyinEnglish:
                case TokenCategory.Expanded:
                case TokenCategory.Ignored:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Builds result from two token lists that are compared by word within a window from
        /// GetSearchRange. Each of the first count tokens is added. When its word is not near in
        /// otherTokens, the other list's token at the same index follows it, while i &lt;
        /// otherCount - 1. If otherTokens is longer, its extra tokens are appended when their words
        /// are not near in tokens.
        /// </summary>
        private static void MergeTokens(int count, int otherCount, IList<WordToken> tokens, IList<WordToken> otherTokens, IList<WordToken> result)
        {
            var range = GetSearchRange(count, otherCount);
            // The flags array is sized for the longer list, because both passes index it.
            var found = new bool[count > otherCount ? count : otherCount];
            for (var i = 0; i < count; i++)
            {
                var token = tokens[i];
                var index = FindNearby(token, i, range, otherTokens, otherCount);
                found[i] = index != -1;
                result.Add(token);
                if (index == -1 && i < otherCount - 1)
                    result.Add(otherTokens[i]);
            }
            if (count < otherCount)
            {
                for (var i = count; i < otherTokens.Count; i++)
                {
                    var token = otherTokens[i];
                    var index = FindNearby(token, i, range, tokens, count);
                    found[i] = index != -1;
                    if (index == -1)
                        result.Add(token);
                }
            }
            for (var i = 0; i < otherCount; i++)
            {
                if (!found[i])
                    continue;
                var token = otherTokens[i];
                if (FindNearby(token, i, range, otherTokens, otherCount) != -1)
                    continue;
                result.Insert(i, token);
            }

            // Searches list[index - distance, index + distance), clipped to [0, listCount), for an
            // ordinally equal word. On a match it returns index itself, not the position of the
            // match. Otherwise it returns -1.
            int FindNearby(WordToken token, int index, int distance, IList<WordToken> list, int listCount)
            {
                var word = token.Word;
                var start = index - distance;
                if (start < 0)
                    start = 0;
                var end = index + distance;
                if (end > listCount)
                    end = listCount;
                for (var i = start; i < end; i++)
                {
                    if (list[i].Word == word)
                        return index;
                }
                return -1;
            }
        }

        /// <summary>
        /// The window is 3 for lists shorter than 10, otherwise 30% of the longer length, rounded
        /// up. It widens to the length difference when that is larger. For 12 and 11 the result is
        /// 4; for 20 and 4 it is 16, because the difference of 16 beats 6.
        /// </summary>
        private static int GetSearchRange(int left, int right)
        {
            var max = left > right ? left : right;
            var range = max >= 10 ? (int)Math.Ceiling(max / 10d * 3d) : 3;
            var distance = Math.Abs(left - right);
            return distance <= range ? range : distance;
        }
    }
}
