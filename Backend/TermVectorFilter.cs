/*
 * A predicate filter whose check reads the term vector of each candidate document for every field
 * named by the given search field expressions and walks all of its terms.
 */
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.Search;


internal class TermVectorFilter : PredicateQueryFilter
{
    readonly SearchFieldExpr[] sources;
    readonly string[] fieldNames;

    public TermVectorFilter(SearchFieldExpr[] a, Query b) : base(b)
    {
        sources = a;
        // Names are gathered once and duplicates removed, so each field's term vector is read at
        // most once per document.
        fieldNames = a.SelectMany(source => source.FieldNames).Distinct().ToArray();
    }

    protected override bool IsMatch(ScoreDoc doc1, AtomicReaderContext arc, IndexSearcher searcher)
    {
        var doc = doc1.Doc;

        searcher.Doc(doc);

        var fields = fieldNames;

        for (var i = 0; i < fields.Length; i++)
        {
            var field = fields[i];

            var terms = arc.AtomicReader.GetTermVector(doc, field);
            // A document without a term vector for this field yields null and is skipped.
            if (terms is null) continue;

            TermsEnum? termsEnum = default;
            try
            {
                termsEnum = terms.GetEnumerator();
                ITypeAttribute? typeAtt = default;
                while (termsEnum.MoveNext())
                {
                    var term = termsEnum.Current;
                    _ = term.Term.Utf8ToString() == "";
                    typeAtt = term.Attributes.GetAttribute<ITypeAttribute>();
                    if (typeAtt is not null)
                        _ = typeAtt.Type == "RawCase";
                }
            }
            finally
            {
                (termsEnum as IDisposable)?.Dispose();
            }
        }

        return false;
    }
}
