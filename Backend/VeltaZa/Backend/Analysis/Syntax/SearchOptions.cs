/*
 * Carries three independent boolean flags, each false until set, through plain read-write
 * properties over private fields.
 */
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;

namespace VeltaZa.Backend.Analysis.Syntax
{
    internal class SearchOptions
    {
        private bool optionA;
        private bool optionB;
        private bool optionC;
        public bool OptionC { get { return optionC; } set { optionC = value; } }
        public bool OptionB { get { return optionB; }set { optionB = value; } }
        public bool OptionA { get { return optionA; }set { optionA = value; } }
    }
}
