/*
 * Collects generated text in a shared StringBuilder and splits it into blocks, each tied to the
 * parser token that produced it. BeginBlock starts a block at the current output length and
 * returns a disposable. Disposing it calls EndBlock, which copies the text written since the block
 * began into that block. Append writes text and can also record labeled values in the symbol list.
 * Only one block is tracked as current, so each BeginBlock should be disposed before the next one
 * starts.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;

using VeltaZa.QueryLanguage;

using E = Antlr4.Runtime.IToken;


namespace VeltaZa.QueryLanguage
{
	[DebuggerDisplay("Current = {Current}, Blocks = {Blocks}")]
	internal class CodeBuilder
	{
		private List<Block> blocks = new List<Block>();
		private List<LabeledValue> symbols = new List<LabeledValue>();
		private Block current;
		private StringBuilder builder;

		private int nextIndex;

		[NonSerialized] private string note;

		public CodeBuilder(StringBuilder builder)
		{
			this.builder = builder;
		}

		public IDisposable BeginBlock(E token)
		{
			// The index comes from a running counter. The output start is the builder's length at
			// this moment: if 40 characters are already written, the block's output begins at 40.
			current = new Block(token, nextIndex++, builder.Length);
			blocks.Add(current);

			return new DelegateDisposable(() => EndBlock(token));
		}

		private void EndBlock(E token)
		{
			// This throws when no block is open (current is null) or when a different token's
			// block is current. A second BeginBlock before disposal therefore makes the earlier
			// block's disposal fail.
			if (current?.Token != token)
				throw new InvalidOperationException();

			int length = builder.Length;
			// The block's text runs from its recorded start up to the current length: with begin
			// 40 and length 55, the 15 characters written in between become Code.
			string value = builder.ToString(current.OutputRange.Begin,
				length - current.OutputRange.Begin);

			current.Complete(length, value);
			current = null;
			// The newline is appended after the text is captured, so it is not part of Code. It
			// still moves the start offset of any later block.
			builder.AppendLine();
		}

		public void Append(E token, string text)
		{
			builder.Append(text);
		}

		public void Append(E token, string text, params LabeledValue[] items)
		{
			builder.Append(text);
			// A null or empty items array appends the text and records no symbols.
			if (items != null && items.Length > 0)
				symbols.AddRange(items);
		}

		public StringBuilder Builder
		{
			get { return builder; }
		}

		public Block Current
		{
			get { return current; }
		}

		public List<Block> Blocks
		{
			get { return blocks; }
		}

		public List<LabeledValue> Symbols
		{
			get { return symbols; }
		}



		[DebuggerDisplay("Token = {Token}, Code = {Code}")]
		public class Block
		{
			public readonly E Token;

			private int index;
			private Offset sourceRange;
			private Offset outputRange;
			private string code;

			[NonSerialized]
			internal string note;

			public int Index
			{
				get { return index; }
				private set { index = value; }
			}
			public Offset SourceRange
			{
				get { return sourceRange; }
				private set { sourceRange = value; }
			}
			public Offset OutputRange
			{
				get { return outputRange; }
				private set { outputRange = value; }
			}
			public string Code
			{
				get { return code; }
				private set { code = value; }
			}

			public Block(E token, int index, int begin)
			{
				Token = token;
				Index = index;
				// The source range is the token's start and stop character indexes in the parsed
				// input. The output range is completed later by Complete.
				SourceRange = new Offset(token.StartIndex, token.StopIndex);
				OutputRange = new Offset {Begin = begin};
			}

			public void Complete(int end, string code)
			{
				OutputRange.End = end;
				Code = code;
			}
		}
	}
}
