/*
* 模塊名：分詞結果
* 說明：分詞器切出的一個詞，及其在文本中的開始、結束位置 (SegmentWord)。
* c 為空時表示文本已切完。
* */
internal sealed class SegmentWord {
	public static readonly SegmentWord Empty = new SegmentWord(null, 0, 0);

	public readonly string? Word; //詞
	public readonly int Start; //開始位置
	public readonly int End; //結束位置

	public SegmentWord(string? word, int start, int end) {
		Word = word;
		Start = start;
		End = end;
	}

	public int EndPosition => End; //結束位置

	/// <summary>
	/// A text taken as one word, ending where the given end is.
	/// </summary>
	public static SegmentWord EndingAt(string text, int end) {
		return new SegmentWord(text, System.Math.Max(0, end - text.Length), end);
	}

	public override string ToString() {
		return Word + "(" + Start + "," + End + ")";
	}

	/// <summary>
	/// The words found in a text, each where it first stands (the keyword query's terms).
	/// </summary>
	public static System.Collections.Generic.IEnumerable<SegmentWord> FindWords(string text, System.Collections.Generic.IEnumerable<string> words) {
		foreach(var word in words) {
			var start = text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase);
			yield return new SegmentWord(word, System.Math.Max(0, start), System.Math.Max(0, start) + word.Length);
		}
	}
}
