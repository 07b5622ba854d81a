/*
 * Value type holding two independent boolean flags, both false by default.
 */
using Antlr4.Runtime;
using Lucene.Net.Analysis.TokenAttributes;
using System.Runtime.CompilerServices;
using Lucene.Net.Documents;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
namespace VeltaZa
{
    internal struct MatchFlags
    {
        private bool first;
        private bool second;

        public bool First
        {
            // Because the getters are readonly, they can be read through in parameters or readonly
            // fields without the compiler making a defensive copy of the struct.
            readonly get
            {
                return first;
            }
            set
            {
                first = value;
            }
        }

        public bool Second
        {
            readonly get
            {
                return second;
            }
            set
            {
                second = value;
            }
        }
    }
}
