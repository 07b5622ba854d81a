using System.Collections.Generic;
using PanGu;

/*
* 模塊名：漢語分詞器
* 說明：用盤古分詞把文本切成詞序列 (WordSegmenter)，給 SegmentTokenizer、DictionaryAnalyzer 使用。
* 空白不作為詞輸出。
* */
internal sealed class WordSegmenter {
	private readonly Segment segment = new Segment();

	/// <summary>
	/// 把文本切成詞，位置加上 offset。
	/// </summary>
	public List<SegmentWord> Split(string text, int offset = 0) {
		List<SegmentWord> words = new List<SegmentWord>();
		if (string.IsNullOrEmpty(text)) return words;

		foreach (WordInfo info in segment.DoSegment(text)) {
			if (info.WordType == WordType.Space || string.IsNullOrWhiteSpace(info.Word)) continue;
			words.Add(new SegmentWord(info.Word, offset + info.Position, offset + info.Position + info.Word.Length));
		}
		return words;
	}
}
