/*
 * Wraps a scorer for one term in one field and hands every call to that inner scorer. These calls
 * are NextDoc, Advance, cost, DocID, Freq and score, so iteration order and results match the
 * inner scorer exactly. The term, field and positions enum are also kept, with payload and
 * position flags, all set once at construction.
 */
using System.Diagnostics;
using Lucene.Net.Index;

namespace Lucene.Net.Search;

[DebuggerDisplay("Field = {_field}, Term = {_term}")]
internal class PositionTermScorer : Scorer
{
    private readonly Scorer _inner;

    private readonly Term _term;

    private readonly string _field;

    private DocsAndPositionsEnum _positions;

    private readonly bool _usePayloads;

    private readonly bool _requirePositions;

    public PositionTermScorer(Weight weight, Scorer inner, Term term, string field, DocsAndPositionsEnum positions, bool usePayloads, bool requirePositions)
        : base(weight)
    {
        _inner = inner;
        _term = term;
        _field = field;
        _positions = positions;
        _usePayloads = usePayloads;
        _requirePositions = requirePositions;
    }

    public override int NextDoc()
    {
        return _inner.NextDoc();
    }

    /// <summary>
    /// Forwarding keeps the inner scorer's position, so DocID and Freq stay in step with the
    /// document it returns.
    /// </summary>
    public override int Advance(int target)
    {
        return _inner.Advance(target);
    }

    public override long GetCost()
    {
        return _inner.GetCost();
    }

    public override int DocID => _inner.DocID;

    public override int Freq => _inner.Freq;

    public override float GetScore() => _inner.GetScore(); // the score of the term's own scorer, as the other members hand on
}
