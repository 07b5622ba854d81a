// Stands in for PanGu.WordAttribute of the PanGu segmenter (not served by any registry): the text of a word.
namespace PanGu
{
    public class WordAttribute
    {
        public string Word;

        public WordAttribute(string word)
        {
            Word = word;
        }
    }
}
