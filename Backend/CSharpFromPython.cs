/*
 * Rebuilds a document's text and lists its terms from a Lucene term vector stored for one document
 * and field. RebuildText gets the text length by reading private offset arrays of the concrete
 * Terms type through reflection. It then rents a char buffer and writes each term at each of its
 * start offsets. Other methods list the terms, or pair each term with a value derived from its
 * first payload and return them sorted. The reflected FieldInfo objects are cached in static
 * fields shared by all calls.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.Util;

internal class TermVectorReader
{
    /// <summary>
    /// Filled lazily by ReflectFields and then reused for any Terms type passed in; a lookup that
    /// returns null is tried again on the next call.
    /// </summary>
    private static FieldInfo _positionIndexFi;
    private static FieldInfo _lengthsFi;
    private static FieldInfo _startOffsetsFi;

    private static bool ReflectFields(Type t)
    {
        var lengthsFi = _lengthsFi;
        if (lengthsFi == null)
        {
            lengthsFi = t.GetField("lengths", BindingFlags.NonPublic | BindingFlags.Instance);
            _lengthsFi = lengthsFi;
        }

        var positionIndexFi = _positionIndexFi;
        if (positionIndexFi == null)
        {
            positionIndexFi = t.GetField("positionIndex", BindingFlags.NonPublic | BindingFlags.Instance);
            _positionIndexFi = positionIndexFi;
        }

        var startOffsetsFi = _startOffsetsFi;
        if (startOffsetsFi == null)
        {
            startOffsetsFi = t.GetField("startOffsets", BindingFlags.NonPublic | BindingFlags.Instance);
            _startOffsetsFi = startOffsetsFi;
        }

        // All three fields must resolve, even though GetTextLength reads only startOffsets and
        // lengths.
        return lengthsFi != null && positionIndexFi != null && startOffsetsFi != null;
    }

    public static string GetDocumentText(int docid, IndexReader r, string pl)
    {
        var termVector = r.GetTermVector(docid, pl);
        if (termVector == null)
        {
            return null;
        }

        return RebuildText(termVector);
    }

    public static void InspectDocumentTerms(int docid, IndexReader r, string pl)
    {
        var termVector = r.GetTermVector(docid, pl);
        if (termVector == null)
        {
            return;
        }

        InspectTermAttributes(termVector);
    }

    public static void InspectTermAttributes(Terms terms)
    {
        ITypeAttribute typeAtt = null;

        foreach (var ti in terms)
        {
            ti.Term.Utf8ToString();

            if (ti.Attributes.HasAttribute<ITypeAttribute>())
            {
                typeAtt = ti.Attributes.GetAttribute<ITypeAttribute>();
                if (typeAtt != null)
                {
                    _ = typeAtt.Type == "raw";
                }
            }

            if (ti.Attributes.HasAttribute<IFlagsAttribute>())
            {
                ti.Attributes.GetAttribute<IFlagsAttribute>();
            }
        }
    }

    /// <summary>
    /// Returns null when there are no terms or no offsets, or when the length is unknown (-1) or
    /// zero.
    /// </summary>
    public static string RebuildText(Terms terms)
    {
        if ((object)terms == null || !terms.HasOffsets)
        {
            return null;
        }

        int length = GetTextLength(terms);
        if (length == -1 || length == 0)
        {
            return null;
        }

        // The rented array may be longer than length, so only the first length chars become the
        // string; the buffer goes back to the pool uncleared in finally.
        char[] f = ArrayPool<char>.Shared.Rent(length);
        try
        {
            FillText(terms, f);
            return new string(f, 0, length);
        }
        finally
        {
            ArrayPool<char>.Shared.Return(f, false);
        }
    }

    private static void FillText(Terms terms, char[] newArray)
    {
        // Clears the whole rented array because '\0' marks slots that no term has filled yet.
        for (int a = 0; a < newArray.Length; a++)
        {
            newArray[a] = '\0';
        }

        // de is handed back to DocsAndPositions so one enumerator is reused across terms.
        DocsAndPositionsEnum de = null;
        foreach (var te in terms)
        {
            string text = te.Term.Utf8ToString();
            de = te.DocsAndPositions(null, de);
            // A term vector holds a single document, so one NextDoc positions the enumerator on
            // it.
            de.NextDoc();

            for (int i = 0; i < de.Freq; i++)
            {
                de.NextPosition();
                int startoffsets = de.StartOffset;
                // A term is written only if its first or last slot is still empty, so text already
                // placed over both ends is kept; slots no term covers stay '\0' in the result.
                if (newArray[startoffsets] == '\0' || newArray[startoffsets + text.Length - 1] == '\0')
                {
                    text.AsSpan().CopyTo(new Span<char>(newArray, startoffsets, text.Length));
                }
            }
        }
    }

    /// <summary>
    /// de is passed by ref so callers can reuse the enumerator; only the payload of the first
    /// position of the first document is returned.
    /// </summary>
    public static BytesRef ReadPayload(TermsEnum termsEnum, IBits liveDocs, ref DocsAndPositionsEnum de)
    {
        de = termsEnum.DocsAndPositions(liveDocs, de, DocsAndPositionsFlags.PAYLOADS);
        de.NextDoc();
        _ = de.Freq;
        de.NextPosition();
        return de.GetPayload();
    }

    public static IEnumerable<gh_eval_e7> GetWeightedTerms(IndexReader r, int docid, string field)
    {
        return from g in ReadWeightedTerms(r, docid, field) orderby g.b descending, g.a.Length ascending select g;
    }

    private static IEnumerable<gh_eval_e7> ReadWeightedTerms(IndexReader r, int docid, string field)
    {
        var termVector = r.GetTermVector(docid, field);
        if (termVector == null)
        {
            yield break;
        }

        DocsAndPositionsEnum de = null;
        foreach (var te in termVector)
        {
            string text = te.Term.Utf8ToString();
            BytesRef payload = ReadPayload(te, null, ref de);
            // Terms with no payload get 0f instead of a decoded value.
            if (payload == null)
            {
                yield return new gh_eval_e7(text, 0f);
            }
            else
            {
                float weight = gh_eval_fb.eval_a(payload);
                yield return new gh_eval_e7(text, weight);
            }
        }
    }

    public static IEnumerable<string> GetTerms(IndexReader r, int docid, string field)
    {
        var terms = r.GetTermVector(docid, field);
        if (terms == null)
        {
            // A missing term vector gives an empty sequence rather than null.
            return Array.Empty<string>();
        }

        return EnumerateTerms(terms);
    }

    public static IEnumerable<string> EnumerateTerms(Terms terms)
    {
        // Because this is an iterator, the null check throws only when enumeration starts, not
        // when the method is called.
        if (terms == null)
        {
            throw new ArgumentNullException(nameof(terms));
        }

        foreach (var te in terms)
        {
            yield return te.Term.Utf8ToString();
        }
    }

    public static int GetTextLength(Terms terms)
    {
        if (!ReflectFields(terms.GetType()))
        {
            return -1;
        }

        var startOffsets = (int[])_startOffsetsFi.GetValue(terms);
        var lengths = (int[])_lengthsFi.GetValue(terms);
        if (startOffsets == null || lengths == null)
        {
            return -1;
        }

        // Finds the entry with the largest start offset (the first one on ties) and adds its
        // length; e.g. startOffsets {0,6,3} and lengths {5,4,2} pick index 1 and return 6 + 4 =
        // 10.
        int lastTerm = 0;
        int j = 0;
        for (int i = 0; i < startOffsets.Length; i++)
        {
            if (startOffsets[i] > lastTerm)
            {
                j = i;
                lastTerm = startOffsets[i];
            }
        }

        return lastTerm + lengths[j];
    }
}
