using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Collections.Pooled;
using Lucene.Net.QueryParsers.Classic;

namespace VeltaZa.Common.QueryLanguage
{
    [DebuggerDisplay("Query = {GetQueryText()}, Fields = {_fieldNames}")]
    internal partial class ParsedQuery : IEnumerable<HandlerBinding<gh_eval_j1>>
    {
        private readonly gh_eval_j5[] _terms;
        private readonly gh_eval_kd[] _conditions;
        private HandlerBinding<gh_eval_j1>[] _clauses;
        private gh_eval_j1[] _expressions;
        private readonly gh_eval_kb _settings;
        private readonly UltraQueryElement _options;
        private string[] _fieldNames;
        private FileSearchClauses _compiledQuery;

        [SetsRequiredMembers]
        public ParsedQuery(gh_eval_j1 expression)
            : this(new gh_eval_j1[] { expression }, gh_eval_jq.a) { }

        [SetsRequiredMembers]
        public ParsedQuery(HandlerBinding<gh_eval_j1>[] clauses)
        {
            Clauses = clauses;
            _terms = clauses.SelectMany(clause => clause.b.b).ToArray();
            _conditions = clauses.SelectMany(clause => clause.b.eval_c).ToArray();
        }

        public gh_eval_j5[] Terms
        {
            get { return _terms; }
        }

        public gh_eval_kd[] Conditions
        {
            get { return _conditions; }
        }

        public gh_eval_j1 FirstExpression
        {
            get { return Clauses[0].b; }
        }

        public HandlerBinding<gh_eval_j1>[] Clauses
        {
            get { return _clauses; }
            set { _clauses = value; }
        }

        public gh_eval_j1[] Expressions
        {
            get { return _expressions ?? (_expressions = Clauses.Select(clause => clause.b).ToArray()); }
        }

        public gh_eval_kb Settings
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
            return Clauses.Any(clause => gh_eval_jz.eval_a(clause.b.b, term => term.eval_x));
        }

        public IEnumerable<gh_eval_j5> EnumerateTerms()
        {
            return Clauses.SelectMany(clause => clause.b.b);
        }

        public IEnumerable<gh_eval_j5> EnumerateConditions()
        {
            return Clauses.SelectMany(clause => clause.b.eval_c);
        }

        public IEnumerable<T> GetNodes<T>() where T : gh_eval_ju { return Clauses.SelectMany(clause => clause.b.eval_h<T>()); }

        /// <summary>
        /// 查询所有子 Node 表达式，以 <tt>Or</tt> 及 <tt>And</tt> 运算符连接。
        /// </summary>
        /// <returns>返回字符串，包含了所有信息。</returns>
        public string GetQueryText()
        {
            return string.Join(" ", Clauses.Select(clause => $" {clause.eval_a} ({clause.b.eval_f()})"));
        }

        public string GetPrimaryText()
        {
            var node = Clauses.First();
            return node.b.eval_e();
        }

        public string[] GetFieldNames()
        {
            return _fieldNames ?? (_fieldNames = Clauses.SelectMany(clause => clause.b.eval_d()).Distinct().ToArray());
        }

        public FileSearchClauses Compile()
        {
            using (var conditions = gh_eval_jz.eval_a((IEnumerable<gh_eval_ju>)Clauses.SelectMany(clause => clause.b.b)).ToPooledList())
            {
                return _compiledQuery ?? (_compiledQuery = gh_eval_jz.eval_a(conditions));
            }
        }

        public bool HasField(string fieldName)
        {
            if (_fieldNames is not null)
            {
                return _fieldNames.Contains(fieldName);
            }

            var clauses = Clauses;
            return clauses.Any(clause => clause.b.eval_b(fieldName));
        }

        public bool IsSimple()
        {
            return !SequenceExtensions.eval_a(Terms, 1);
        }

        public IEnumerator<HandlerBinding<gh_eval_j1>> GetEnumerator()
        {
            return ((IEnumerable<HandlerBinding<gh_eval_j1>>)Clauses).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Clauses.GetEnumerator();
        }
    }
}
