// Stands in for PanGu.Segment of the PanGu segmenter (not served by any registry).
// DoSegment hands the text on to jieba.NET (JiebaSegmenter.Tokenize) and returns PanGu's word list;
// jieba's dictionaries are copied beside this assembly, in jieba/.
using JiebaNet.Segmenter;

namespace PanGu
{
    public class Segment
    {
        private static readonly Lazy<JiebaSegmenter> segmenter = new Lazy<JiebaSegmenter>(CreateSegmenter);

        public SuperLinkedList<WordInfo> DoSegment(string text)
        {
            var result = new SuperLinkedList<WordInfo>();
            if (string.IsNullOrEmpty(text))
                return result;
            IEnumerable<Token> tokens;
            lock (segmenter)
                tokens = segmenter.Value.Tokenize(text, TokenizerMode.Default, true).ToList();
            foreach (var token in tokens)
                result.AddLast(new WordInfo(token.Word, token.StartIndex, GetWordType(token.Word)));
            return result;
        }

        private static JiebaSegmenter CreateSegmenter()
        {
            ConfigManager.ConfigFileBaseDir = Path.Combine(Path.GetDirectoryName(typeof(Segment).Assembly.Location) ?? AppContext.BaseDirectory, "jieba");
            return new JiebaSegmenter();
        }

        private static WordType GetWordType(string word)
        {
            if (string.IsNullOrEmpty(word))
                return WordType.None;
            var ch = word[0];
            if (char.IsWhiteSpace(ch))
                return WordType.Space;
            if (ch >= 0x4E00 && ch <= 0x9FFF || ch >= 0x3400 && ch <= 0x4DBF)
                return WordType.SimplifiedChinese;
            if (ch < 128 && char.IsLetter(ch) || ch >= 0xFF21 && ch <= 0xFF3A || ch >= 0xFF41 && ch <= 0xFF5A)
                return WordType.English;
            if (char.IsDigit(ch))
                return WordType.Numeric;
            return WordType.Symbol;
        }
    }
}
