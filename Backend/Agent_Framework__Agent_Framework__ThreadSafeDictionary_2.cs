/*
 * Converts text into a spaced reading string plus a parallel acronym string. Convert walks each
 * character: spaces are copied to both outputs, characters with readings from GetPinyins get all
 * readings joined by '|', and other characters are buffered until FlushPending sends the run to
 * the lexicon. ConvertState carries the builders and pending flag between the two methods, passed
 * by ref so FlushPending's changes persist.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal class PinyinConverter
{
	[StructLayout(LayoutKind.Auto)]
	private struct ConvertState
	{
		public StringBuilder Pending;

		public gh_eval_ku Lexicon;

		public gh_eval_h6 Options;

		public StringBuilder Full;

		public int Position;

		public StringBuilder Acronym;

		public bool HasPending;
	}

	private readonly gh_eval_ku lexicon;

	public static readonly gh_eval_h6 DefaultOptions;

	public PinyinConverter(gh_eval_ku lexicon)
	{
		this.lexicon = lexicon;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string[] GetPinyins(char ch)
	{
		// Null tells Convert to treat the character as having no reading.
		if (!gh_eval_ar.eval_a(in ch))
		{
			return null;
		}
		gh_eval_aet chineseChar = new gh_eval_aet(ch);
		// The set merges readings that match after transformation, so the array may hold fewer
		// than eval_l() entries.
		HashSet<string> hashSet = new HashSet<string>(chineseChar.eval_l());
		ReadOnlyCollection<string> pinyins = chineseChar.eval_i();
		for (int index = 0; index < chineseChar.eval_l(); index++)
		{
			hashSet.Add(gh_eval_wh.eval_a(pinyins[index], 0, pinyins[index].Length - 1));
		}
		return hashSet.ToArray();
	}

	public PinyinResult Convert(string text)
	{
		return Convert(text, DefaultOptions);
	}

	public PinyinResult Convert(string text, gh_eval_h6 options)
	{
		ConvertState state = default(ConvertState);
		state.Options = options;
		state.Lexicon = lexicon;
		// One slot per input character; slots stay null for spaces and characters without
		// readings.
		string[][] variants = new string[text.Length][];
		int maxVariants = 0;
		state.HasPending = false;
		state.Pending = new StringBuilder();
		state.Acronym = new StringBuilder(text.Length * 2);
		state.Full = new StringBuilder(text.Length * 5);
		state.Position = 0;
		for (int index = 0; index < text.Length; index++)
		{
			char ch = text[index];
			// Pending text is flushed first so it lands before the space.
			if (ch == ' ')
			{
				if (state.HasPending)
				{
					FlushPending(ref state);
				}
				state.Full.Append(' ');
				state.Acronym.Append(' ');
				continue;
			}
			string[] pinyins = GetPinyins(ch);
			if (pinyins != null && pinyins.Length != 0)
			{
				if (state.HasPending)
				{
					FlushPending(ref state);
				}
				int count = pinyins.Length;
				variants[index] = pinyins;
				// For readings "ab" and "cd", Full gets "ab|cd " and Acronym gets "a|c ".
				state.Full.Append(pinyins[0]);
				state.Acronym.Append(pinyins[0][0]);
				state.Position += pinyins[0].Length;
				for (int j = 1; j < count; j++)
				{
					state.Full.Append('|');
					state.Acronym.Append('|');
					state.Full.Append(pinyins[j].AsSpan());
					state.Position += pinyins[j].Length;
					state.Acronym.Append(pinyins[j][0]);
				}
				state.Full.Append(' ');
				state.Acronym.Append(' ');
				if (count > maxVariants)
				{
					maxVariants = count;
				}
			}
			else
			{
				state.HasPending = true;
				variants[index] = null;
				state.Pending.Append(ch);
				state.Acronym.Append(ch);
				state.Position++;
				// The last character must flush here because no later space or reading will do so.
				if (index == text.Length - 1)
				{
					FlushPending(ref state);
				}
			}
		}
		PinyinResult result = new PinyinResult();
		result.Variant = variants;
		// Full is null only for empty input, since every other path appends to Full by the end.
		string full = (state.Full.Length == 0) ? null : state.Full.ToString();
		result.Full = full;
		result.FullLength = state.Full.Length;
		result.Acronym = state.Acronym.ToString();
		result.AcronymLength = state.Acronym.Length;
		result.VariantLength = maxVariants;
		return result;
	}

	static PinyinConverter()
	{
		gh_eval_h6 options = new gh_eval_h6();
		options.eval_p(false);
		options.eval_o(false);
		DefaultOptions = options;
	}

	/// <summary>
	/// Even with an empty buffer this still appends the trailing separator spaces.
	/// </summary>
	private static void FlushPending(ref ConvertState state)
	{
		if (state.Pending.Length > 0)
		{
			string text = state.Pending.ToString();
			gh_eval_iq words = state.Lexicon.eval_cz(text, state.Options, null);
			// Without lexicon matches, the raw buffered text is kept as is.
			if (words == null || words.d <= 0)
			{
				state.Full.Append(text.AsSpan());
			}
			else
			{
				state.Full.Append(words.eval_b(0).c.AsSpan());
				for (int index = 1; index < words.d; index++)
				{
					state.Position += words.eval_b(index).c.Length;
					state.Full.Append('|');
					state.Full.Append(words.eval_b(index).c.AsSpan());
				}
			}
			state.Pending.Clear();
		}
		state.Full.Append(' ');
		state.Acronym.Append(' ');
		state.HasPending = false;
	}
}
