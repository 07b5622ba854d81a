/// <summary>
/// Collects the backend's string helpers: ASCII and Unicode character tests, wrappers around
/// trimming, encoding and formatting that tolerate null, fixed-width padding and truncation, and
/// token substitution. Numeric and boolean text is produced with the shared invariant Culture
/// field, so output does not change with the machine's regional settings; FormatWith alone uses the
/// current culture. ReplaceTokens collects the source object's property and field lists through
/// reflection and hands them to the two ReplaceMembers overloads, which fill "${Name}" tokens in
/// one StringBuilder in place. ReplacePlaceholders swaps "{n}" markers by plain text replacement,
/// so other braces in the text never cause format errors.
/// </summary>
internal static class StringExtensions
{
	/// <summary>
	/// Invariant culture shared by every culture-aware helper here, so 1.5 always becomes "1.5" and
	/// never "1,5".
	/// </summary>
	public static readonly System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.InvariantCulture;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool HasUpperCaseLetter(System.String value)
	{
		// Only ASCII 'A' to 'Z' count, so a letter such as 'É' gives false; value must not be null
		// because Length is read directly.
		for (System.Int32 index = 0; index < value.Length; index++)
		{
			System.Char current = value[index];
			if (current >= 'A' && current <= 'Z')
			{
				return true;
			}
		}

		return false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsUpperCaseLetter(System.Char value)
	{
		return value >= 'A' && value <= 'Z';
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool IsSymbolPunctuationOrSpace(System.Char value)
	{
		// Symbols and punctuation are judged by Unicode category; among whitespace only the ASCII
		// space tested last returns true, so tabs and newlines give false.
		if (char.IsSymbol(value))
		{
			return true;
		}

		if (System.Char.IsPunctuation(value))
		{
			return true;
		}

		if (value == '<' || value == '>' || value == '_')
		{
			return true;
		}

		return value == ' ';
	}

	public static System.String FormatWith(this System.String format, params System.Object[] args)
	{
		if (format == null)
		{
			return null;
		}

		// Formats with the current culture, unlike FormatInvariant; a null format returns null
		// instead of throwing, but indexes beyond args still raise FormatException.
		return string.Format(format, args);
	}

	public static System.String NullIfEmpty(this System.String value)
	{
		if (System.String.IsNullOrEmpty(value))
		{
			return null;
		}

		return value;
	}

	public static System.String HtmlEncode(this System.String value)
	{
		if (value == null)
		{
			return null;
		}

		return System.Net.WebUtility.HtmlEncode(value);
	}

	public static System.String TrimSafe(this System.String value)
	{
		if (value == null)
		{
			return null;
		}

		return value.Trim();
	}

	public static System.String ToInvariantString(this System.Boolean value)
	{
		// Gives "True" or "False".
		return value.ToString(StringExtensions.Culture);
	}

	public static System.String ToInvariantString(this System.String value)
	{
		return value;
	}

	public static System.Boolean EndsWithChar(this System.String value, System.Char character)
	{
		// Null throws and empty gives false; otherwise only the last char is compared, so "path/"
		// with '/' is true.
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}

		if (value.Length == 0)
		{
			return false;
		}

		return value[value.Length - 1] == character;
	}

	public static System.String ToInvariantString<T>(this T value)
	where T : System.IFormattable
	{
		// A null format string selects the type's general format.
		return value.ToString(null, StringExtensions.Culture);
	}

	public static System.String Truncate(this System.String value, System.Int32 maxLength)
	{
		if (value == null)
		{
			return null;
		}

		// Strings at or under maxLength come back as the same instance, with no copy.
		if (value.Length <= maxLength)
		{
			return value;
		}

		return new System.String(StringSpanExtensions.SliceSpan(value, 0, maxLength));
	}

	public static System.String PadToLength(this System.String str, System.Int32 length)
	{
		if (str == null)
		{
			return new System.String(' ', length);
		}

		if (str.Length > length)
		{
			throw new System.ArgumentOutOfRangeException("str");
		}

		if (str.Length == length)
		{
			return str;
		}

		// Pads on the right: "ab" with length 5 gives "ab" plus three spaces; longer input throws
		// rather than being cut, and null yields length spaces.
		return str + new System.String(' ', length - str.Length);
	}

	public static System.String PadToLength(this System.String str, System.Int32 length, System.Char padChar)
	{
		if (str == null)
		{
			return new System.String(' ', length);
		}

		if (str.Length > length)
		{
			throw new System.ArgumentOutOfRangeException("str");
		}

		if (str.Length == length)
		{
			return str;
		}

		// Right-pads with padChar, so "7" to length 3 with '0' gives "700".
		return str + new System.String(padChar, length - str.Length);
	}

	public static System.String ReplaceValue(this System.String str, System.String oldValue, System.Int32 value)
	{
		if (oldValue == null)
		{
			throw new System.ArgumentNullException("oldValue");
		}

		if (str == null)
		{
			throw new System.ArgumentNullException("str");
		}

		// An empty str returns here, so an empty oldValue reaches string.Replace, which rejects
		// it, only when str has text.
		if (str.Length == 0)
		{
			return "";
		}

		// The number is formatted invariantly before substitution, so "Count: #" with "#" and 42
		// gives "Count: 42".
		return str.Replace(oldValue, value.ToString(StringExtensions.Culture));
	}

	public static System.String ReplaceValue(this System.String str, System.String oldValue, System.Double value)
	{
		if (oldValue == null)
		{
			throw new System.ArgumentNullException("oldValue");
		}

		if (str == null)
		{
			throw new System.ArgumentNullException("str");
		}

		if (str.Length == 0)
		{
			return "";
		}

		// A double such as 0.25 is inserted as "0.25" whatever the current culture.
		return str.Replace(oldValue, value.ToString(StringExtensions.Culture));
	}

	public static System.String ReplaceValue(this System.String str, System.String oldValue, System.Int64 value)
	{
		if (oldValue == null)
		{
			throw new System.ArgumentNullException("oldValue");
		}

		if (str == null)
		{
			throw new System.ArgumentNullException("str");
		}

		if (str.Length == 0)
		{
			return "";
		}

		return str.Replace(oldValue, value.ToString(StringExtensions.Culture));
	}

	public static System.String ReplaceValue(this System.String str, System.String oldValue, System.Boolean value)
	{
		if (oldValue == null)
		{
			throw new System.ArgumentNullException("oldValue");
		}

		if (str == null)
		{
			throw new System.ArgumentNullException("str");
		}

		if (str.Length == 0)
		{
			return "";
		}

		return str.Replace(oldValue, value.ToString(StringExtensions.Culture));
	}

	public static System.Boolean ContainsChar(this System.String value, System.Char character)
	{
		// A null value throws NullReferenceException here, unlike the helpers that tolerate null.
		return !(value.IndexOf(character) == -1);
	}

	public static System.String ReplaceChar(this System.String value, System.Char oldChar, System.String newValue)
	{
		return value.Replace(new System.String(oldChar, 1), newValue);
	}

	public static System.String ReplaceTokens(this System.String template, System.Object source)
	{
		return StringExtensions.ReplaceTokens<System.Object>(template, source, null);
	}

	public static System.String ReplaceTokens<T>(this System.String template, T source)
	{
		return StringExtensions.ReplaceTokens<T>(template, source, null);
	}

	public static System.String ReplaceTokens<T>(this System.String template, T source, System.String prefix)
	{
		if (template == null)
		{
			throw new System.ArgumentNullException("format");
		}

		if (source == null)
		{
			// A null source leaves the template untouched, so every token stays in the text.
			return template;
		}

		System.Reflection.PropertyInfo[] properties;
		System.Reflection.FieldInfo[] fields;
		TypeInfoEntry typeInfo = TypeInfoCache<T>.Entry;
		// When the cached entry for T reports the registry's object type, members come from the
		// runtime type of source; otherwise the cached property and field arrays for T are reused.
		if (typeInfo.TargetType == TypeMetadataRegistry.ObjectType)
		{
			System.Type type = source.GetType();
			properties = ReflectionExtensions.GetAllProperties(type);
			fields = type.GetFields();
		}
		else
		{
			properties = typeInfo.AllProperties;
			fields = typeInfo.Fields;
		}

		System.Text.StringBuilder builder = new System.Text.StringBuilder(template);
		// Properties are substituted before fields in the same builder, so text inserted for one
		// member that itself contains a later member's token is replaced in turn.
		StringExtensions.ReplaceMembers(source, builder, properties, prefix);
		StringExtensions.ReplaceMembers(source, builder, fields, prefix);
		return builder.ToString();
	}

	private static void ReplaceMembers(System.Object source, System.Text.StringBuilder builder, System.Reflection.FieldInfo[] fields, System.String prefix = null)
	{
		if (fields == null)
		{
			return;
		}

		for (System.Int32 index = 0; index < fields.Length; index++)
		{
			// A null field value makes StringBuilder.Replace remove the token entirely.
			System.Object value = fields[index].GetValue(source);
			// With prefix "user." and a field Id the token is "${user.Id}".
			System.String token = prefix == null
				? "${" + fields[index].Name + "}"
				: "${" + prefix + fields[index].Name + "}";
			builder.Replace(token, value == null ? null : value.ToString());
		}
	}

	private static void ReplaceMembers(System.Object source, System.Text.StringBuilder builder, System.Reflection.PropertyInfo[] properties, System.String prefix = null)
	{
		if (properties == null)
		{
			return;
		}

		for (System.Int32 index = 0; index < properties.Length; index++)
		{
			// GetGetMethod returns only a public getter, so properties without one are skipped
			// instead of being read.
			if (properties[index].GetGetMethod() == null)
			{
				continue;
			}

			System.Object value = properties[index].GetValue(source, null);
			System.String token = prefix == null
				? "${" + properties[index].Name + "}"
				: "${" + prefix + properties[index].Name + "}";
			builder.Replace(token, value == null ? null : value.ToString());
		}
	}

	public static System.String FormatInvariant(System.String format, System.Object arg)
	{
		if (format == null)
		{
			return null;
		}

		return System.String.Format(StringExtensions.Culture, format, arg);
	}

	public static System.String FormatInvariant(System.String format)
	{
		return format;
	}

	public static System.String ReplacePlaceholders(System.String format, params System.String[] args)
	{
		if (format == null)
		{
			return null;
		}

		if (args == null || args.Length == 0)
		{
			return format;
		}

		// One and two arguments take direct paths; larger counts loop over every index.
		if (args.Length == 1)
		{
			return format.Replace("{0}", args[0]);
		}

		if (args.Length == 2)
		{
			return format.Replace("{0}", args[0]).Replace("{1}", args[1]);
		}

		for (System.Int32 index = 0; index < args.Length; index++)
		{
			// Replacement runs in index order, so a value inserted for {0} that contains "{1}" is
			// replaced on the next pass; a null arg removes its marker.
			format = format.Replace("{" + index.ToString(StringExtensions.Culture) + "}", args[index]);
		}

		return format;
	}

	public static System.String ReplacePlaceholders(System.String format, params System.Object[] args)
	{
		if (format == null)
		{
			return null;
		}

		if (args == null || args.Length == 0)
		{
			return format;
		}

		if (args.Length == 1)
		{
			// A null argument becomes null text, which removes the marker.
			return format.Replace("{0}", args[0] == null ? null : args[0].ToString());
		}

		if (args.Length == 2)
		{
			return format.Replace("{0}", args[0] == null ? null : args[0].ToString()).Replace("{1}", args[1] == null ? null : args[1].ToString());
		}

		for (System.Int32 index = 0; index < args.Length; index++)
		{
			format = format.Replace("{" + index.ToString(StringExtensions.Culture) + "}", args[index] == null ? null : args[index].ToString());
		}

		return format;
	}

	public static System.String TruncateWithEllipsis(this System.String value, System.Int32 maxLength)
	{
		if (value == null)
		{
			return null;
		}

		if (value.Length == 0)
		{
			return value;
		}

		// A maxLength of 2 or less returns value unchanged, which keeps maxLength - 2 from going
		// negative in Substring.
		if (value.Length <= maxLength || maxLength <= 2)
		{
			return value;
		}

		// "abcdefgh" with maxLength 5 keeps "abc" and appends three dots, giving "abc...".
		return value.Substring(0, maxLength - 2) + "...";
	}
}
