/*
 * Pairs a piece of split text with its Offset and the Splitter that ended it. An implicit
 * conversion yields Text, so a fragment can be used wherever a string is expected.
 */
using System.Diagnostics;

namespace Priravio.Text.Split
{
    [DebuggerDisplay(" Length = {Length}, Offset = {Offset}, Splitter = {Splitter}, Text = {Text}")]
    internal struct StringFragment
    {
        private readonly Offset offset;

        public readonly Splitter Splitter;

        private readonly string text;

        public readonly Offset Offset => offset;

        public readonly string Text => text;

        public int Length => Text.Length;

        /// <summary>
        /// Uses a zeroed Offset and a default Splitter, whose char and string are null and whose By
        /// is the enum's zero value.
        /// </summary>
        public StringFragment(string text)
            : this(text, new Offset(), new Splitter())
        {
        }

        public StringFragment(string text, Offset offset, Splitter splitter)
        {
            Splitter = splitter;
            this.text = text;
            this.offset = offset;
        }

        public static implicit operator string(StringFragment obj)
        {
            return obj.Text;
        }
    }
}
