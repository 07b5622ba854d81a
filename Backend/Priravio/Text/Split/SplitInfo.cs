/*
 * Records where a split ends, which delimiter caused it and how many characters that delimiter
 * takes; a char always counts as one, and a string counts as its Length.
 */
namespace Priravio.Text.Split
{
    internal struct SplitInfo
    {
        public int EndIndex;

        public int SplitterLength;

        public Splitter Splitter;

        public SplitInfo(int endIndex, char byChar)
        {
            EndIndex = -1;
            EndIndex = endIndex;
            SplitterLength = 1;
            Splitter = new Splitter(byChar);
        }

        public SplitInfo(int endIndex, string byString)
        {
            EndIndex = -1;
            EndIndex = endIndex;
            SplitterLength = byString.Length;
            Splitter = new Splitter(byString);
        }
    }
}
