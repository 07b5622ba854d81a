/*
 * Wraps a positions enumerator and, as each position is read, adds a value computed from its
 * payload to a running sum and count for the current document. Moving to another document clears
 * both, so callers read them after stepping through that document's positions.
 */
using Lucene.Net.Index;
using Lucene.Net.Util;

namespace Lucene.Net.Search;

internal class PayloadCollectingPositionsEnum : DocsAndPositionsEnum
{
    private DocsAndPositionsEnum _inner;

    internal float PayloadScore;

    internal int PayloadCount;

    public PayloadCollectingPositionsEnum(DocsAndPositionsEnum inner)
    {
        _inner = inner;
    }

    public override int NextDoc()
    {
        // Reset before delegating so totals never carry over from the previous document.
        PayloadScore = 0f;
        PayloadCount = 0;
        return _inner.NextDoc();
    }

    public override int Advance(int target)
    {
        PayloadScore = 0f;
        PayloadCount = 0;
        return _inner.Advance(target);
    }

    public override long GetCost()
    {
        return _inner.GetCost();
    }

    public override int DocID => _inner.DocID;

    public override int Freq => _inner.Freq;

    public override int NextPosition()
    {
        int result = _inner.NextPosition();
        // Read after advancing, so the payload belongs to the position just returned. Positions
        // without one leave the sum and count unchanged.
        BytesRef payload = GetPayload();
        if (payload != null)
        {
            PayloadScore += gh_eval_fb.eval_a(payload);
            PayloadCount++;
        }
        return result;
    }

    public override BytesRef GetPayload()
    {
        return _inner.GetPayload();
    }

    public override int StartOffset => _inner.StartOffset;

    public override int EndOffset => _inner.EndOffset;
}
