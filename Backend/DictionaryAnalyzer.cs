/*
 * Builds a Lucene analyzer that splits text with a SegmentTokenizer driven by the supplied
 * WordSegmenter, then lowercases each token. Every component chain the analyzer creates shares the
 * segmenter and separator set given at construction.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Util;
using System.IO;
using System.Runtime.CompilerServices;

/*
* 模塊名：分詞分析器
* 說明：用來創建一個分詞分析器，用來分詞，并生成分詞詞項屬性、文本偏移屬性結果矩陣。
* 分詞結果統一轉換為小寫。
* c1 分詞分析器
* */

internal sealed class DictionaryAnalyzer : Analyzer {
	public WordSegmenter Segmenter; //分詞器實例
	private char[] separators;

	public DictionaryAnalyzer(WordSegmenter segmenter, char[]? separators = null) {
		Segmenter = segmenter;
		// A null separator array is stored as null, which makes SegmentTokenizer fall back to its
		// built-in separator characters.
		this.separators = separators!;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected override TokenStreamComponents CreateComponents(string filedName, TextReader reader) {
		SegmentTokenizer? token = new SegmentTokenizer(reader, Segmenter, separators);
		TokenStream? stream = new LowerCaseFilter(LuceneVersion.LUCENE_48, token);
		stream.AddAttribute<ICharTermAttribute>();
		stream.AddAttribute<IOffsetAttribute>();
		return new TokenStreamComponents(token, stream);
	}
}
