// Stands in for PanGu.WordInfo of the PanGu segmenter (not served by any registry):
// one word that Segment.DoSegment found, with its kind and its position in the text.
namespace PanGu
{
    public class WordInfo : WordAttribute
    {
        public WordType WordType;

        public int Position;

        public WordInfo(string word, int position, WordType wordType)
            : base(word)
        {
            Position = position;
            WordType = wordType;
        }
    }
}
