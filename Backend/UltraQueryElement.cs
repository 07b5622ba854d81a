/*
 * Wraps an UltraQuery as a query element with a parse context, exposing its expression, lex result
 * and emptiness by delegation. GetTerms turns lexed tokens of three token types into value terms
 * and drops all others.
 */
using System;
using System.Collections.Generic;

#nullable enable

internal class UltraQueryElement : QueryElement {
    private UltraQuery ultraQuery;

    public UltraQueryElement(UltraQuery ultraQuery, QueryParseContext context) : base(context) {
        UltraQuery = ultraQuery ?? throw new ArgumentNullException("ultraQuery");
    }

    public UltraQuery UltraQuery {
        get => ultraQuery;
        set => ultraQuery = value;
    }

    public QueryExpression Expression => UltraQuery.Expression;

    public QueryLexResult LexResult => UltraQuery.LexResult;

    public bool IsEmpty => UltraQuery.IsEmpty;

    public static implicit operator UltraQuery(UltraQueryElement? obj) {
        if (obj == null) {
            throw new ArgumentNullException("obj");
        }
        return obj.UltraQuery;
    }

    public IEnumerable<QueryTerm> GetTerms() {
        // Enumeration is deferred, so tokens come from whichever UltraQuery is set when iteration
        // starts.
        foreach (QueryToken token in LexResult.Tokens) {
            if (token.Type == 25) {
                if (QueryTokens.IsQuoted(token)) {
                    // Quoted tokens give unquoted text with positions narrowed by one at each end:
                    // a token spanning 10 to 16 yields a term spanning 11 to 15.
                    yield return new QueryTerm(QueryTokens.Unquote(token), token.StartIndex + 1,
                        token.StopIndex - 1, QueryTermKind.Value);
                }
                else {
                    yield return new QueryTerm(token.Text, token.StartIndex,
                        token.StopIndex, QueryTermKind.Value);
                }
            }
            else if (token.Type is 23 or 24) {
                yield return new QueryTerm(token.Text, token.StartIndex,
                    token.StopIndex, QueryTermKind.Value);
            }
        }
    }
}
