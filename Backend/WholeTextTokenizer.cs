/*
 * Emits the entire input as exactly one Lucene token, keeping its case, with offsets spanning the
 * whole text. SetReader, called from Reset, reads the reader to the end and clears the emitted
 * flag. IncrementToken returns that single token on its first call and false after that.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Util;
using System.IO;
using System.Runtime.CompilerServices;

/*
* 名称：整段文本分词器
* 说明：
* c1 Lucene.Net 文本分词器，把输入文本原样作为一个词项输出
* */
/// <summary>
/// 定义一个 Lucene.Net 文本分词器
/// </summary>
internal sealed class WholeTextTokenizer : Tokenizer {
	private int readMode; //0 全文读取，1 按行读取
	private bool emitted; //词项是否已经输出
	private string text; //当前处理的文本
	private TextReader reader;
	private readonly ICharTermAttribute termAttribute;
	private readonly IOffsetAttribute offsetAttribute;
	private readonly ITypeAttribute typeAttribute;

	public WholeTextTokenizer(TextReader input) : base(AttributeFactory.DEFAULT_ATTRIBUTE_FACTORY, input) {
		reader = input;
		termAttribute = AddAttribute<ICharTermAttribute>();
		offsetAttribute = AddAttribute<IOffsetAttribute>();
		typeAttribute = AddAttribute<ITypeAttribute>();
	}

	/// <summary>
	/// 分词器主流程
	/// </summary>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override bool IncrementToken() {
		if (emitted) return false;
		// The flag is set before the null check, so input that was never read yields no token, and
		// later calls return false straight away.
		emitted = true;
		ClearAttributes();
		if (text == null) return false;

		termAttribute.SetEmpty().Append(text);
		// An empty input still gives one empty token with offsets 0 and 0; input "ab" gives
		// offsets 0 and 2.
		offsetAttribute.SetOffset(CorrectOffset(0), CorrectOffset(text.Length));
		typeAttribute.Type = "word";
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void Reset() {
		base.Reset();
		SetReader(m_input);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetReader(TextReader input) {
		emitted = false;
		reader = input;
		System.IO.StringReader? stringReader = input as StringReader;
		if (stringReader != null) {
			readMode = 0;
			text = stringReader.ReadToEnd();
			return;
		}

		readMode = 0;
		text = input.ReadToEnd();
	}
}
