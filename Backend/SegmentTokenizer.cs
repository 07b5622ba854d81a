/*
 * Feeds text through NextWord to produce Lucene word tokens with offsets. Reset picks the mode. A
 * StringReader is read whole into fullText, while any other reader is consumed line by line
 * through currentLine. IncrementToken keeps calling NextWord and records each result in lastToken.
 * In line mode, when a line yields no word, it moves to the next line and adds the finished line's
 * length to lineOffset.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Util;
using System.IO;
using System.Runtime.CompilerServices;

/*
* 模塊名：文本分詞器
* 說明：
* c1 文本分詞器，使用漢語分詞算法，把漢語文檔分解成一塊一塊的單詞序列，或轉換成一個流。
* */
internal sealed partial class SegmentTokenizer : Tokenizer {
	private readonly WordSegmenter segmenter; //分詞器實例
	private TextReader reader; //輸入文本
	private int startPosition; //開始位置
	private int lineOffset; //當前行在全文中的偏移
	private string? currentLine; //當前文本
	private string? fullText; //全文
	private byte readMode; //0 全文讀取，1 按行讀取
	private readonly ICharTermAttribute termAttribute;
	private readonly IOffsetAttribute offsetAttribute;
	private readonly ITypeAttribute typeAttribute;
	private char[]? separators;
	/// <summary>
	/// Last result from NextWord, including the final one whose Word is null; it is exposed through
	/// LastToken.
	/// </summary>
	private SegmentWord? lastToken;

	public SegmentTokenizer(TextReader input, WordSegmenter segmenter, char[]? separators) : base(AttributeFactory.DEFAULT_ATTRIBUTE_FACTORY, input) {
		reader = input;
		this.separators = separators;
		this.segmenter = segmenter;
		termAttribute = AddAttribute<ICharTermAttribute>();
		offsetAttribute = AddAttribute<IOffsetAttribute>();
		typeAttribute = AddAttribute<ITypeAttribute>();
	}

	internal SegmentWord LastToken {
		get { return lastToken; }
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public sealed override bool IncrementToken() {
		ClearAttributes();

		if (readMode == 0) {
			// Whole-text mode passes a fresh start of zero on each call. A null Word ends the
			// stream by calling End and disposing the tokenizer.
			int start = 0;
			SegmentWord? get = NextWord(in fullText, in start);
			lastToken = get;
			if (get.Word == null) {
				this.End();
				base.Dispose();
				return false;
			}
			termAttribute.SetEmpty().Append(get.Word);
			offsetAttribute.SetOffset(CorrectOffset(get.Start), CorrectOffset(get.End));
			typeAttribute.Type = "word";
			return true;
		}

		string? text = currentLine;
		// Reset read no first line here, so the stream is empty and returns false without calling
		// End.
		if (text == null)
			return false;

		while (true) {
			SegmentWord? match = NextWord(in text, in lineOffset);
			lastToken = match;
			if (match.Word != null) {
				termAttribute.SetEmpty().Append(match.Word);
				offsetAttribute.SetOffset(CorrectOffset(match.Start), CorrectOffset(match.End));
				typeAttribute.Type = "word";
				return true;
			}

			if ((text = reader.ReadLine()) == null) {
				this.End();
				base.Dispose();
				return false;
			}
			// The offset grows by the previous line's length plus one for its line break, so after
			// a line "abc" the next line starts at offset 4. startPosition restarts at zero for
			// the new line.
			lineOffset += currentLine.Length + 1;
			startPosition = 0;
			currentLine = text;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool IsSeparator(in char s) {
		// A caller-supplied array replaces the defaults entirely. Without one, space, vertical
		// bar, both slashes, carriage return and line feed count as separators.
		if (separators != null) {
			for (int h = 0; h < separators.Length; h++) {
				if (s == separators[h]) return true;
			}
			return false;
		}

		if (s == ' ') return true;
		if (s == '|') return true;
		if (s == '/') return true;
		if (s == '\\') return true;
		if (s == '\r') return true;
		return s == '\n';
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void Reset() {
		base.Reset();
		startPosition = 0;
		lineOffset = 0;
		reader = m_input;
		System.IO.StringReader? stringReader = m_input as StringReader;
		if (stringReader != null) {
			readMode = 0;
			currentLine = null;
			fullText = stringReader.ReadToEnd();
			return;
		}

		readMode = 1;
		// Line mode reads the first line here so IncrementToken can start on it.
		currentLine = m_input.ReadLine();
		fullText = null;
	}
}
