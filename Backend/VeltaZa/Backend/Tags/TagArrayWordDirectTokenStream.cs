/*
 * Turns a list of tags into a Lucene token stream, emitting all of a tag's tokens before moving to
 * the next tag. For each tag it first emits the tag text as a "raw" token whose payload is the
 * tag's Ratio in four bytes. It then emits each item from GetResultEnumerator for that tag, with
 * offsets shifted by the total length of the tags before it. Per-tag progress lives in a TestEntry
 * cached by index, so successive IncrementToken calls resume the same enumerator. Setting the
 * index to -1 in Reset or Dispose makes any later IncrementToken throw.
 */
using Collections.Pooled;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.Search.Similarities;
using Lucene.Net.Util;
using Priravio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VeltaZa.Backend.Tags;

[DebuggerDisplay("Current = {_current}")]
internal class TagArrayWordDirectTokenStream : TagArrayWordTokenStream
{
    private PooledList<TagStudioDefinition>? _tagStringEnumerable;
    /// <summary>
    /// One slot per tag, null until that tag's raw token has been emitted; a filled slot means the
    /// next call reads that tag's result items.
    /// </summary>
    private TestEntry?[] _testEntriesArray;
    private readonly ICharTermAttribute _termAtt;
    private readonly IOffsetAttribute _offsetAtt;
    private readonly ITypeAttribute _typeAtt;
    private readonly IPayloadAttribute _payloadAttribute;
    /// <summary>
    /// Index of the tag being emitted; -1 marks the stream unusable.
    /// </summary>
    private int _i = 0;
    /// <summary>
    /// Running sum of the lengths of finished tags; with tags "ab" and "cde", tokens of "cde" are
    /// shifted by 2.
    /// </summary>
    private int _offset;
    private TestEntry? _currentEntry;
    [NonSerialized]
    private string? _toStringValue;

    public TagArrayWordDirectTokenStream(IList<TagStudioDefinition> tagString, SearchWordList searchFieldList)
        : base(tagString, searchFieldList)
    {
        _testEntriesArray = new TestEntry[tagString.Count];

        _termAtt = AddAttribute<ICharTermAttribute>();
        _offsetAtt = AddAttribute<IOffsetAttribute>();
        _typeAtt = AddAttribute<ITypeAttribute>();
        _payloadAttribute = AddAttribute<IPayloadAttribute>();
    }

    /// <summary>
    /// Keeps the pooled list so Dispose can dispose it; the public constructor leaves this field
    /// null.
    /// </summary>
    private TagArrayWordDirectTokenStream(PooledList<TagStudioDefinition> tagString, SearchWordList searchFieldList)
        : this((IList<TagStudioDefinition>)tagString, searchFieldList)
    {
        _tagStringEnumerable = tagString;
    }

    public static TagWordCollection GetWords(PooledList<TagStudioDefinition> tagStrings)
    {
        return new TagWordCollection((IList<TagStudioDefinition>)tagStrings);
    }

    public sealed override bool IncrementToken()
    {
        if (_i == -1)
        {
            throw new InvalidOperationException("Token state invalid.");
        }

        if (_i >= _tagString.Count)
        {
            return false;
        }

        // A null slot means this tag is visited for the first time, so its raw token is emitted
        // and its enumerator is created and stored.
        TestEntry? entry = _testEntriesArray[_i];
        if (entry is null)
        {
            TagStudioDefinition word = _tagString[_i];
            string searchWord = word.Tag;
            BytesRef p = new BytesRef(TagArrayWordResultDocumentsByTags.ToBytes(word.Ratio));

            // When this is null the entry has no Words, so the next call skips straight to
            // finishing the tag.
            IEnumerable<TopLevelExcommunicationResultItem> enumerator = GetResultEnumerator(searchWord);
            IEnumerator<TopLevelExcommunicationResultItem>? items = enumerator?.GetEnumerator();

            entry = new TestEntry(word, items, p);
            _testEntriesArray[_i] = entry;
            _currentEntry = entry;

            _typeAtt.Type = "raw";
            _termAtt.SetEmpty();
            _termAtt.Append(searchWord);
            _payloadAttribute.Payload = p;

            _offsetAtt.SetOffset(_offset, _offset + searchWord.Length);
            return true;
        }

        // Emits the tag's next result item with the payload built for the tag itself.
        if (entry.Words is not null && Next(entry))
        {
            TopLevelExcommunicationResultItem currentResult = entry.Words.Current;
            string value = currentResult.Text;

            _typeAtt.Type = "raw";
            _termAtt.SetEmpty();
            _termAtt.Append(value);
            _payloadAttribute.Payload = entry.Payload;

            // Item offsets count from the tag start; an item at 1 in "cde" after "ab" gets offsets
            // 3 to 3 plus its length.
            int num = currentResult.Offset + _offset;
            _offsetAtt.SetOffset(num, num + value.Length);
            return true;
        }

        // The tag has no more items: its enumerator is disposed and the recursive call moves to
        // the next tag, or returns false past the last one.
        entry.Words?.Dispose();

        int distance = _offset + entry.Entry.Tag.Length;
        _offset = distance;
        _i++;
        return IncrementToken();
    }

    /// <summary>
    /// Advances to the next result, dropping the first item when its text equals the tag, since the
    /// raw token already carried it; for tag "red" with results "red", "reddish" only "reddish"
    /// follows.
    /// </summary>
    private static bool Next(TestEntry currentEntry)
    {
        Assertion.Assert(currentEntry.Words != null, (string?)null);
        if (!currentEntry.MoveNext())
        {
            return false;
        }

        if (currentEntry.CurrentIndex != 0)
        {
            return true;
        }

        if (currentEntry.Words!.Current.Text != currentEntry.Entry.Tag)
        {
            return true;
        }

        return currentEntry.MoveNext();
    }

    /// <summary>
    /// Builds a zero-score item for searchWord at its first ordinal-culture position in dataString,
    /// or at 0 when it does not occur.
    /// </summary>
    private static TopLevelExcommunicationResultItem GetDefaultScoreDoc(string searchWord, string dataString)
    {
        int indexOf = dataString.IndexOf(searchWord, StringComparison.InvariantCulture);
        if (indexOf is -1)
        {
            return TopLevelExcommunicationResultItem.From(searchWord, DefaultPositionInformation.Default, 0, 0f);
        }

        return TopLevelExcommunicationResultItem.From(searchWord, DefaultPositionInformation.Default, indexOf, 0f);
    }

    /// <summary>
    /// At index 0 nothing was consumed and base.Reset is not called; after the last tag the index
    /// becomes -1 so further reads throw; midway the index is kept.
    /// </summary>
    public override void Reset()
    {
        if (_i == 0)
        {
            return;
        }

        if (_i == _tagString.Count)
        {
            _i = -1;
        }

        base.Reset();
    }

    protected override void Dispose(bool disposing)
    {
        // Marks the stream unusable before releasing the pooled list the private constructor
        // stored.
        _i = -1;
        if (_tagStringEnumerable is not null)
        {
            _tagStringEnumerable.Dispose();
            _tagStringEnumerable = null;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Progress for one tag: its definition, its payload and the enumerator of its result items.
    /// </summary>
    private class TestEntry
    {
        public BytesRef Payload;
        public TagStudioDefinition Entry;
        public IEnumerator<TopLevelExcommunicationResultItem>? Words;
        [NonSerialized]
        internal string? _toStringValue;

        public bool MoveNext()
        {
            if (Words is null)
            {
                return false;
            }

            // Starts at -1, so the first call yields 0; it is raised even when Words.MoveNext
            // returns false.
            CurrentIndex++;
            return Words.MoveNext();
        }

        public int CurrentIndex = -1;

        public TestEntry(TagStudioDefinition definition, IEnumerator<TopLevelExcommunicationResultItem>? items, BytesRef payload)
        {
            Payload = payload;
            Entry = definition;
            Words = items;
        }
    }
}
