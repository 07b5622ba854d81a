/*
 * Wraps a TextReader in a Lucene Tokenizer only to expose the base class's protected input reader;
 * it never produces tokens.
 */
using System;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Util;
namespace LiteNoSql;
internal sealed class ReaderExposingTokenizer : Tokenizer
{
	internal ReaderExposingTokenizer(TextReader input)
		: base(input)
	{
	}

	internal ReaderExposingTokenizer(AttributeSource.AttributeFactory factory, TextReader input)
		: base(factory, input)
	{
	}

	public TextReader GetReader()
	{
		// Returns whatever reader the base Tokenizer currently holds.
		return m_input;
	}

	public override bool IncrementToken()
	{
		throw new NotSupportedException();
	}
}
