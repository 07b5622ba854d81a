/*
 * Holds a parsed query as an array of clauses, each pairing a ParsedQueryExpression with an
 * Operator, and answers questions about their terms, conditions, field names and text. The
 * constructor flattens terms and conditions once. Expressions, field names and the compiled
 * FileSearchClauses are built on first request and cached in fields. Enumerating the object yields
 * the clauses themselves.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Collections.Pooled;
using Lucene.Net.QueryParsers.Classic;
using VeltaZa.Backend.Engine;

namespace VeltaZa.Common.QueryLanguage
{
    [DebuggerDisplay("Query = {GetQueryText()}, Fields = {_fieldNames}")]
    internal partial class ParsedQuery : IEnumerable<HandlerBinding<ParsedQueryExpression>>
    {
        private readonly ParsedQueryTerm[] _terms;
        private readonly ParsedQueryCondition[] _conditions;
        private HandlerBinding<ParsedQueryExpression>[] _clauses;
        private ParsedQueryExpression[] _expressions;
        private readonly PathHierarchyQuery _settings;
        private readonly UltraQueryElement _options;
        private string[] _fieldNames;
        private FileSearchClauses _compiledQuery;

        [SetsRequiredMembers]
        public ParsedQuery(ParsedQueryExpression expression)
            : this(new ParsedQueryExpression[] { expression }, ClauseJoinOperator.Must) { }

        [SetsRequiredMembers]
        public ParsedQuery(HandlerBinding<ParsedQueryExpression>[] clauses)
        {
            Clauses = clauses;
            // Terms and Conditions are snapshots taken here. Replacing Clauses through the setter
            // leaves them unchanged, whereas EnumerateTerms and EnumerateConditions read the
            // current Clauses.
            _terms = clauses.SelectMany(clause => clause.Value.Terms).ToArray();
            _conditions = clauses.SelectMany(clause => clause.Value.Conditions).ToArray();
        }

        public ParsedQueryTerm[] Terms
        {
            get { return _terms; }
        }

        public ParsedQueryCondition[] Conditions
        {
            get { return _conditions; }
        }

        public ParsedQueryExpression FirstExpression
        {
            // Indexes the array directly, so an empty Clauses array throws
            // IndexOutOfRangeException.
            get { return Clauses[0].Value; }
        }

        public HandlerBinding<ParsedQueryExpression>[] Clauses
        {
            get { return _clauses; }
            set { _clauses = value; }
        }

        public ParsedQueryExpression[] Expressions
        {
            // Filled on first access and never rebuilt, so later assignments to Clauses are not
            // reflected here.
            get { return _expressions ?? (_expressions = Clauses.Select(clause => clause.Value).ToArray()); }
        }

        public PathHierarchyQuery Settings
        {
            get { return _settings; }
            init { _settings = value; }
        }

        public UltraQueryElement Options
        {
            get { return _options; }
            init { _options = value; }
        }

        public bool HasFlaggedTerms()
        {
            return Clauses.Any(clause => QueryClauseExtensions.AnyMatch(clause.Value.Terms, term => term.IsRegexOrSemantic));
        }

        public IEnumerable<ParsedQueryTerm> EnumerateTerms()
        {
            return Clauses.SelectMany(clause => clause.Value.Terms);
        }

        public IEnumerable<ParsedQueryTerm> EnumerateConditions()
        {
            return Clauses.SelectMany(clause => clause.Value.Conditions);
        }

        public IEnumerable<T> GetNodes<T>() where T : ParsedQueryNode { return Clauses.SelectMany(clause => clause.Value.GetNodes<T>()); }

        /// <summary>
        /// 查询所有子 Node 表达式，以 <tt>Or</tt> 及 <tt>And</tt> 运算符连接。
        /// </summary>
        /// <returns>返回字符串，包含了所有信息。</returns>
        public string GetQueryText()
        {
            // Each clause becomes a leading space, its operator and its parenthesised text, and
            // the pieces are joined with a space. For example, clauses "Must a" and "Should b"
            // give " Must (a)  Should (b)".
            return string.Join(" ", Clauses.Select(clause => $" {clause.Operator} ({clause.Value.ToQueryText()})"));
        }

        public string GetPrimaryText()
        {
            // First throws InvalidOperationException when Clauses is empty.
            var node = Clauses.First();
            return node.Value.GetIncludedText();
        }

        public string[] GetFieldNames()
        {
            // Duplicate names across clauses are removed. The result is cached, which also lets
            // HasField answer from it.
            return _fieldNames ?? (_fieldNames = Clauses.SelectMany(clause => clause.Value.GetFieldNames()).Distinct().ToArray());
        }

        public FileSearchClauses Compile()
        {
            using (var conditions = QueryClauseExtensions.GetConditions(Clauses.SelectMany(clause => clause.Value.Terms)).ToPooledList())
            {
                // The condition list is rebuilt on every call and returned to its pool when the
                // using block ends. Only the first call compiles, and later calls return the
                // cached object.
                return _compiledQuery ?? (_compiledQuery = QueryClauseExtensions.CompileClauses(conditions));
            }
        }

        public bool HasField(string fieldName)
        {
            // Uses the cached names only after GetFieldNames has run. Otherwise it asks each
            // clause in turn.
            if (_fieldNames is not null)
            {
                return _fieldNames.Contains(fieldName);
            }

            var clauses = Clauses;
            return clauses.Any(clause => clause.Value.HasField(fieldName));
        }

        public bool IsSimple()
        {
            return !SequenceExtensions.HasAtMost(Terms, 1);
        }

        public IEnumerator<HandlerBinding<ParsedQueryExpression>> GetEnumerator()
        {
            // The array is cast to the generic interface because the array's own GetEnumerator is
            // non-generic.
            return ((IEnumerable<HandlerBinding<ParsedQueryExpression>>)Clauses).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Clauses.GetEnumerator();
        }
    }
}
