/*
 * Appends generated text to a caller-supplied StringBuilder and records token-opened blocks as
 * spans of that text. BlockPreparer registers a block starting at the builder's current length and
 * returns a disposable wrapping an action that closes the block and then restores the enclosing
 * one as Current. Closing captures the text written since opening and appends a line break. Write
 * adds text, and one overload also collects diagnostics.
 */
using Antlr4.Runtime;
using Microsoft.CodeAnalysis;
using System.Diagnostics;
using System.Text;

namespace VeltaZa.QueryLanguage;

[DebuggerDisplay("Current = {Current}, Blocks = {Blocks}")]
internal class DetectionVisitor
{
	[DebuggerDisplay("Token = {Token}, Code = {Code}")]
	public class DetectionOffset
	{
		public readonly IToken Token;

		public int IndentationLevel { get; private set; }

		public Offset Offset { get; private set; }

		public Offset BlockOffset { get; private set; }

		public string? Code { get; private set; }

		public DetectionOffset(IToken Token, int indentationLevel, int endOffset)
		{
			this.Token = Token;
			IndentationLevel = indentationLevel;
			Offset = new Offset(Token.StartIndex, Token.StopIndex);
			BlockOffset = new Offset
			{
				Begin = endOffset
			};
		}

		public void SetBlockOffset(int offset, string text)
		{
			BlockOffset.End = offset;
			Code = text;
		}
	}

	private readonly StringBuilder Code;

	private int IndentationLevel;

	private List<DetectionOffset> Blocks = new List<DetectionOffset>();

	private List<Diagnostic> Diagnostics = new List<Diagnostic>();

	public DetectionOffset? Current { get; private set; }

	public IDisposable BlockPreparer(IToken token)
	{
		int level = this.IndentationLevel;
		DetectionOffset? parent = Current;
		this.IndentationLevel = level + 1;
		// The block keeps the level from before the increment, and its span begins after
		// everything written so far.
		Current = new DetectionOffset(token, level, Code.Length);
		Blocks.Add(Current);
		return new DetectionPreparerDisposable(new Action(() =>
		{
			CloseBlock(token);
			Current = parent;
		}));
	}

	private void CloseBlock(IToken AcceptedToken)
	{
		// Blocks must close innermost first: any token other than the current block's throws.
		if (Current?.Token != AcceptedToken)
		{
			throw new InvalidOperationException();
		}
		int length = Code.Length;
		// A block begun at length 10 and closed at 25 captures those 15 characters and ends at 25;
		// the line break comes after capture, so it is excluded.
		string selectedCode = Code.ToString(Current.BlockOffset.Begin, length - Current.BlockOffset.Begin);
		Current.SetBlockOffset(length, selectedCode);
		Current = null;
		Code.AppendLine();
	}

	public void Write(IToken AcceptedToken, string text)
	{
		Code.Append(text);
	}

	public void Write(IToken AcceptedToken, string text, params Diagnostic[] Diagnostic)
	{
		Code.Append(text);
		if (Diagnostic != null && Diagnostic.Length > 0)
		{
			Diagnostics.AddRange(Diagnostic);
		}
	}

	public StringBuilder GetCode()
	{
		return Code;
	}

	public List<DetectionOffset> GetBlocks()
	{
		return Blocks;
	}

	public List<Diagnostic> GetDiagnostics()
	{
		return Diagnostics;
	}

	public DetectionVisitor(StringBuilder Code)
	{
		this.Code = Code;
	}
}
