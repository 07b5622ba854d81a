/*
 * Holds a value of any type together with a name and a label, all fixed by the constructor and
 * exposed only through read-only properties.
 */
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Search.Payloads;
using Lucene.Net.Search.Spans;
using Lucene.Net.Util;
using static Lucene.Net.Search.MultiPhraseQuery;

namespace VeltaZa.Backend.Analysis.Syntax
{
    class LabeledValue<T0>
    {

        private readonly string name;
        private readonly T0 value;
        private readonly string label;
        /// <summary>
        /// No argument is checked, so null values, names or labels are stored as given.
        /// </summary>
        public LabeledValue(T0 value, string name, string label)
        {
            this.name = name;
            this.value = value;
            this.label = label;
        }
        public string Name { get { return name; } }
        public T0 Value { get { return value; } }
        public string Label { get { return label; } }
    }
}
