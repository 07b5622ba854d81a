using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lucene.Net.QueryParsers.Classic;

namespace VeltaZa.Common.QueryLanguage
{
    /// <summary>
    /// The parsed query (gh_eval_j0) over expressions each joined by a handler, and the texts its search query shows.
    /// </summary>
    internal partial class ParsedQuery
    {
        [SetsRequiredMembers]
        public ParsedQuery(ParsedQueryExpression[] expressions, ClauseJoinOperator handler)
            : this(expressions.Select(expression => new HandlerBinding<ParsedQueryExpression>(expression, handler)).ToArray())
        {
        }

        /// <summary>The query text it was read from.</summary>
        public string Source { get; init; }

        public IEnumerable<HandlerBinding<ParsedQueryExpression>> GetClauses()
        {
            return Clauses;
        }

        public IEnumerable<ParsedQueryTerm> GetTerms()
        {
            return EnumerateTerms();
        }

        public string eval_k()
        {
            return GetQueryText();
        }

        public string GetQueryString()
        {
            return Source ?? GetQueryText();
        }
    }
}
