using System;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Util;
namespace LiteNoSql;
internal sealed class gh_eval_l1 : Tokenizer
{
	internal gh_eval_l1(TextReader input)
		: base(input)
	{
	}

	internal gh_eval_l1(AttributeSource.AttributeFactory factory, TextReader input)
		: base(factory, input)
	{
	}

	public TextReader eval_b()
	{
		return m_input;
	}

	public override bool IncrementToken()
	{
		throw new NotSupportedException();
	}
}
