using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal struct CharTextUnit : ITextUnit
{
    private TextUnitKind kind;
    public char Value;

    public TextUnitKind Kind
    {
        readonly get => kind;
        set => kind = value;
    }

    public string GetText()
    {
        return Value.ToString();
    }
}

internal struct StringTextUnit : ITextUnit
{
    private TextUnitKind kind;
    public string Value;

    public TextUnitKind Kind
    {
        readonly get => kind;
        set => kind = value;
    }

    public string GetText()
    {
        return Value;
    }
}

[DebuggerDisplay("Chr = {Chr}, RawCount = {RawCount}, FullCount = {FullCount}, AcronymCount = {AcronymCount}, Pinyins = {Pinyins}")]
internal class ChineseCharPinyins
{
    public char Chr;
    public int RawCount;
    public int FullCount;
    public int AcronymCount;
    public readonly PinyinEntry[] Pinyins = new PinyinEntry[8];
    public readonly string[] FullSpellings = new string[8];
    public readonly char[] Acronyms = new char[8];
}

internal struct DistinctPinyinSet
{
    public int Count;
    public HashSet<string> Pinyins;

    public void Load(ChineseCharData source)
    {
        if (Pinyins == null)
        {
            Pinyins = new HashSet<string>(10);
        }

        for (int index = 0; index < source.GetPinyinCount(); index++)
        {
            string pinyin = source.GetPinyins()[index];
            Pinyins.Add(StringInterning.Intern(pinyin, 0, pinyin.Length - 1));
        }

        Count = Pinyins.Count;
    }
}

internal class WordLengthClassifier
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static WordLengthMix Classify(IEnumerable<string> words)
    {
        int total = 0;
        int singleCount = 0;
        int multiCount = 0;

        foreach (string word in words)
        {
            if (word.Length == 0)
            {
                throw new ArgumentOutOfRangeException("collection");
            }

            if (word.Length == 1)
            {
                singleCount++;
            }
            else
            {
                multiCount++;
            }

            total++;
        }

        if (singleCount == total)
        {
            return WordLengthMix.SingleCharacters;
        }

        if (multiCount == total)
        {
            return WordLengthMix.MultiCharacters;
        }

        return WordLengthMix.Mixed;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AllSingleCharacters(IEnumerable<string> words)
    {
        return Classify(words) == WordLengthMix.SingleCharacters;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AllSingleCharacters<TWords>(TWords words) where TWords : IEnumerable<WordToken>
    {
        return Classify(Enumerable.Select<WordToken, string>(words, word => word.Word)) == WordLengthMix.SingleCharacters;
    }
}

[DebuggerDisplay("Word={Word}, Type = {WordType}, Rank={Rank} | {TextRank}, StartOffset={StartOffset}, EndOffset={EndOffset}")]
internal class WordToken : IEquatable<WordToken>
{
    public readonly int StartOffset;
    public readonly int EndOffset;
    public readonly string Word;
    public readonly float Rank;
    public readonly float TextRank;
    public readonly float Frequency;
    public readonly WordCategory WordType;
    public readonly WordSource Source;
    public readonly int Length;

    public static WordToken Create(string text)
    {
        return Create(text, 0f);
    }

    public static IEnumerable<WordToken> Create(string text, IEnumerable<string> words)
    {
        return words.Select(word => Create(word, WordCategory.None, 0, 0f));
    }

    public static WordToken Create(string text, float textRank)
    {
        return new WordToken(text, 0, text.Length, textRank, 0f, WordCategory.Keyword, WordSource.Manual);
    }

    public static WordToken Create(string text, WordCategory wordType, int offset, float textRank = 0f)
    {
        return new WordToken(text, offset, offset + text.Length, textRank, 0f, wordType, WordSource.Manual);
    }

    public WordToken(string word, in int startOffset, in int endOffset, in WordSource source)
    {
        Word = word;
        Length = word.Length;
        StartOffset = startOffset;
        EndOffset = endOffset;
        TextRank = 0f;
        Frequency = 0f;
        WordType = WordCategoryResolver.Resolve(word);
        Source = source;
        Rank = WordRanker.GetRank(in WordType, in Length);
    }

    public WordToken(string word, int startOffset, int endOffset, float textRank, float frequency, WordCategory wordType, WordSource source, float? rank = null)
    {
        Word = word;
        Length = word.Length;
        StartOffset = startOffset;
        EndOffset = endOffset;
        TextRank = textRank;
        Frequency = frequency;
        WordType = wordType;
        Source = source;
        Rank = rank ?? WordRanker.GetRank(in wordType, in Length);
    }

    public WordToken(SegmentedWord segment, in bool lowerCase, in int offset = 0)
    {
        Word = lowerCase ? segment.Word.ToLowerInvariant() : segment.Word;
        Length = segment.Word.Length;
        StartOffset = offset + segment.Offset;
        EndOffset = offset + segment.GetEndOffset();
        TextRank = segment.Weight;
        Frequency = (float)segment.Frequency;
        WordType = WordCategoryResolver.Resolve(segment.PartOfSpeech);
        Source = WordSource.Segmenter;
        Rank = WordRanker.GetRank(in WordType, in Length);
    }

    public bool Equals(WordToken other)
    {
        if (other is null)
        {
            return false;
        }

        if (Word != other.Word)
        {
            return false;
        }

        if (StartOffset != other.StartOffset)
        {
            return false;
        }

        return EndOffset == other.EndOffset;
    }

    public override bool Equals(object obj)
    {
        return obj is WordToken word && Equals(word);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Word, StartOffset, EndOffset);
    }

    public static bool operator ==(WordToken left, WordToken right)
    {
        return left is null ? right is null : left.Equals(right);
    }

    public static bool operator !=(WordToken left, WordToken right)
    {
        return !(left is null ? right is null : left.Equals(right));
    }

    public bool IsEmpty()
    {
        return Word == null;
    }

    public override string ToString()
    {
        return $"{nameof(Word)}: {Word}, {nameof(StartOffset)}: {StartOffset}, {nameof(EndOffset)}: {EndOffset}";
    }
}
