/*
 * Stores each tag's float ratio as a term payload and reads it back as the score. ToBytes and
 * FromBytes use BitConverter, so the byte order is that of the machine.
 * TagArrayWordScoreTokenStream returns the stored float from ScorePayload. TagQueryDocumentChain
 * only forwards a parsed tag chain context to its base.
 */
using Lucene.Net.Index;
using Lucene.Net.Search.Similarities;
using Lucene.Net.Util;
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.Tags;

internal class TagArrayWordResultDocumentsByTags
{
    [NonSerialized]
    private string? _toStringValue;

    public static byte[] ToBytes(float value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// Returns 0 when the position carries no payload.
    /// </summary>
    public static float GetPayloadValue(DocsAndPositionsEnum dpEnum)
    {
        BytesRef? payload = dpEnum.GetPayload();
        if (payload is {})
        {
            return GetPayloadValue(payload);
        }
        return 0;
    }

    public static float GetPayloadValue(BytesRef byteString)
    {
        // Reads only the slice given by Offset and Length, because a BytesRef can point into a
        // larger shared array; ToSingle needs at least four bytes there.
        return FromBytes(byteString.Bytes.AsSpan(byteString.Offset, byteString.Length));
    }

    public static float FromBytes(ReadOnlySpan<byte> value)
    {
        return BitConverter.ToSingle(value);
    }
}

internal class TagArrayWordScoreTokenStream : DefaultSimilarity
{
    [NonSerialized]
    private string? _toStringValue;

    /// <summary>
    /// A present payload replaces the default payload score with the stored ratio; only a null
    /// payload falls through to the base class.
    /// </summary>
    public override float ScorePayload(int doc, int start, int end, BytesRef payload)
    {
        if (payload is {})
        {
            return TagArrayWordResultDocumentsByTags.GetPayloadValue(payload);
        }
        return base.ScorePayload(doc, start, end, payload);
    }
}

[DebuggerDisplay("Text = {Text}, FieldNames = {FieldNames}, Occur = {Occur}")]
internal class TagQueryDocumentChain : TagStatementParser.Tag_chainContext
{
    [NonSerialized]
    private string? _toStringValue;

    public TagQueryDocumentChain(TagStatementParser.Tag_chainContext arg0)
        : base((TagStatementParser.Chain_exprContext)arg0)
    {
    }
}
