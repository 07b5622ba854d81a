using System.Collections.Generic;

/*
* 模塊名：文本分詞器（取詞）
* 說明：SegmentTokenizer 從當前文本取下一個詞；文本在第一次取詞時整段交給分詞器切分，
* 之後按序輸出，分隔符不作為詞輸出。切完時返回 SegmentWord.Empty。
* */
internal sealed partial class SegmentTokenizer {
	private List<SegmentWord>? words; //當前文本的分詞結果

	private SegmentWord NextWord(in string? text, in int offset) {
		if (text == null) return SegmentWord.Empty;

		if (startPosition == 0 || words == null) {
			words = segmenter.Split(text, offset);
		}

		while (startPosition < words.Count) {
			SegmentWord word = words[startPosition++];
			if (word.Word!.Length == 1 && IsSeparator(word.Word[0])) continue;
			return word;
		}
		return SegmentWord.Empty;
	}
}
