namespace Priravio.Core;

internal static class ArgumentQuoting
{
    private const char Quote = '"';

    private const char Backslash = '\\';

	internal static void AppendArgument(ref PooledStringBuilder builder, string argument)
    {
		if (builder.eval_i() != 0)
		{
			builder.eval_e(' ');
		}

		if (argument.Length != 0 && ContainsNoWhitespaceOrQuotes(argument))
		{
			builder.eval_f(argument);
			return;
		}

		builder.eval_e(Quote);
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

				if (index == argument.Length)
				{
					builder.eval_c(Backslash, backslashCount * 2);
				}
				else if (argument[index] == Quote)
				{
					builder.eval_c(Backslash, backslashCount * 2 + 1);
					builder.eval_e(Quote);
					index++;
				}
				else
				{
					builder.eval_c(Backslash, backslashCount);
				}
			}
			else if (c == Quote)
			{
				builder.eval_e(Backslash);
				builder.eval_e(Quote);
			}
			else
			{
				builder.eval_e(c);
			}
		}
		builder.eval_e(Quote);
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
