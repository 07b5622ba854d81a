/*
 * Turns the whole input into a single Lucene token instead of splitting it. Reset reads the reader
 * to the end via SetReader, and IncrementToken then steps through a small state machine. In
 * lowercase mode it emits one lowercased token. In keepCase mode it emits the text unchanged and,
 * when gh_eval_agc.ContainsUpper returns true, emits the same text a second time. Offsets always
 * span the full text.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Util;
using System.IO;
using System.Runtime.CompilerServices;

/*
* 模塊名：文本普通分詞器組件
* 說明：
* c1 文本普通分詞器，把輸入文本整體作為一個詞項輸出，默認轉換為小寫。
* */

internal sealed class PlainTokenizer : Tokenizer {
	private enum TokenState : byte {
		Initial = 0, Repeat = 1, Done = 2
	}
	private int readMode; //0 字符串全文讀取，1 讀取器全文讀取
	private TokenState state;
	private string text; //全文
	private TextReader reader;
	private readonly ICharTermAttribute termAttribute;
	private readonly IOffsetAttribute offsetAttribute;
	private readonly ITypeAttribute typeAttribute;
	private bool keepCase = false; //英文保留原樣

	public PlainTokenizer(TextReader input, bool keepCase) : base(AttributeFactory.DEFAULT_ATTRIBUTE_FACTORY, input) {
		reader = input;
		this.keepCase = keepCase;
		termAttribute = AddAttribute<ICharTermAttribute>();
		offsetAttribute = AddAttribute<IOffsetAttribute>();
		typeAttribute = AddAttribute<ITypeAttribute>();
	}

	/// <summary>
	/// 分詞器主流程
	/// </summary>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override bool IncrementToken() {
		if (state == TokenState.Done) return false;
		ClearAttributes();
		// A null text means SetReader never ran, so the stream is marked finished and yields
		// nothing.
		if (text == null) {
			state = TokenState.Done;
			return false;
		}

		TokenState tag = state;
		switch (tag) {
			case TokenState.Initial:
				if (keepCase) {
					termAttribute.SetEmpty().Append(text);
					state = gh_eval_agc.ContainsUpper(text) ? TokenState.Repeat : TokenState.Done;
				} else {
					termAttribute.SetEmpty().Append(text.ToLowerInvariant());
					state = TokenState.Done;
				}
				break;

			case TokenState.Repeat:
				termAttribute.SetEmpty().Append(text);
				state = TokenState.Done;
				break;

			// Done returns before the switch, so only Initial and Repeat are expected to reach
			// here.
			default:
				throw new System.ArgumentOutOfRangeException();
		}

		// The term covers the whole text, so for "Hello" the offsets are CorrectOffset(0) and
		// CorrectOffset(5), mapped back through any char filters.
		offsetAttribute.SetOffset(CorrectOffset(0), CorrectOffset(text.Length));
		typeAttribute.Type = "word";
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void Reset() {
		base.Reset();
		// SetReader puts the state back to Initial, so a reused tokenizer emits its token again
		// for the new input.
		SetReader(m_input);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetReader(TextReader input) {
		state = TokenState.Initial;
		reader = input;
		System.IO.StringReader? stringReader = input as StringReader;
		if (stringReader != null) {
			readMode = 0;
			text = stringReader.ReadToEnd();
			return;
		}

		readMode = 1;
		text = input.ReadToEnd();
	}
}
