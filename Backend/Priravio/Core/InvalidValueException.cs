/*
 * Builds a command line in a shared PooledStringBuilder: each argument is separated from earlier
 * text by one space and wrapped in quotes with backslash escaping when it is empty or holds
 * whitespace or quotes.
 */
namespace Priravio.Core;

internal static class ArgumentQuoting
{
    private const char Quote = '"';

    private const char Backslash = '\\';

	internal static void AppendArgument(ref PooledStringBuilder builder, string argument)
    {
		if (builder.GetLength() != 0)
		{
			builder.Append(' ');
		}

		// An empty argument fails this test and is written as two quotes.
		if (argument.Length != 0 && ContainsNoWhitespaceOrQuotes(argument))
		{
			builder.eval_f(argument);
			return;
		}

		builder.Append(Quote);
		int index = 0;
		while (index < argument.Length)
		{
			char c = argument[index++];
			if (c == Backslash)
			{
				int backslashCount = 1;
				while (index < argument.Length && argument[index] == Backslash)
				{
					index++;
					backslashCount++;
				}

				// A backslash run is doubled when it ends the argument, so the closing quote stays
				// unescaped; before a quote it becomes 2n+1 backslashes plus the quote, e.g. a\"b
				// is written as "a\\\"b"; elsewhere it is copied unchanged.
				if (index == argument.Length)
				{
					builder.Append(Backslash, backslashCount * 2);
				}
				else if (argument[index] == Quote)
				{
					builder.Append(Backslash, backslashCount * 2 + 1);
					builder.Append(Quote);
					index++;
				}
				else
				{
					builder.Append(Backslash, backslashCount);
				}
			}
			else if (c == Quote)
			{
				builder.Append(Backslash);
				builder.Append(Quote);
			}
			else
			{
				builder.Append(c);
			}
		}
		builder.Append(Quote);
	}

    private static bool ContainsNoWhitespaceOrQuotes(string value)
    {
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (char.IsWhiteSpace(c) || c == Quote)
			{
				return false;
			}
		}
		return true;
	}
}
