/*
 * Expands text into reading strings, either per character or per whole run. The per-character
 * methods turn each character into one token per reading, collapsing adjacent repeats, or into a
 * single lowercase token for itself. The combination enumerators step through every choice of one
 * reading per position, odometer style, and yield a full string and an initials string for each
 * choice. All enumerators share one index buffer and two StringBuilder fields, so one instance
 * must not run two enumerations at the same time.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class gh_eval_aw
{
	public const bool kk = false;

	public const int kl = 255;

	/// <summary>
	/// Per-position characters read by the type-based eval_a; a null slot counts as zero readings
	/// and adds nothing to either string.
	/// </summary>
	private readonly gh_eval_aet[] _characters = new gh_eval_aet[128];

	/// <summary>
	/// Current reading index for each position, shared by both combination enumerators; with 255
	/// slots, a length above 255 runs past the end.
	/// </summary>
	private readonly int[] _readingIndices = new int[255];

	/// <summary>
	/// Reused for every combination and cleared after each ToString, so each combination starts
	/// empty.
	/// </summary>
	private readonly StringBuilder _fullBuilder = new StringBuilder(32);

	private readonly StringBuilder _initialsBuilder = new StringBuilder(16);

	/// <summary>
	/// Emits one token per combination covering the whole text span, lowercased; only a repeat of
	/// the immediately preceding string is skipped, so non-adjacent duplicates still appear. Being
	/// an iterator, it checks type and throws only when enumeration reaches the first combination.
	/// </summary>
	public IEnumerable<gh_eval_a1> eval_a(gh_eval_a3 type, string text, int offset)
	{
		string lastFull = null;
		string lastInitials = null;
		foreach (ValueTuple<string, string> combination in EnumerateCombinations(_characters, text.Length))
		{
			string full = combination.Item1;
			string initials = combination.Item2;
			if (type == gh_eval_a3.eval_b)
			{
				if (full == lastFull)
				{
					continue;
				}
				lastFull = full;
				gh_eval_a1 token = default(gh_eval_a1);
				token.b = full.ToLowerInvariant();
				gh_eval_az span = default(gh_eval_az);
				span.eval_a = offset;
				span.eval_b = offset + text.Length;
				token.eval_a5(span);
				yield return token;
			}
			else if (type == gh_eval_a3.eval_c)
			{
				if (initials == lastInitials)
				{
					continue;
				}
				lastInitials = initials;
				gh_eval_a1 token = default(gh_eval_a1);
				token.b = initials.ToLowerInvariant();
				gh_eval_az span = default(gh_eval_az);
				span.eval_a = offset;
				span.eval_b = offset + text.Length;
				token.eval_a5(span);
				yield return token;
			}
			else
			{
				throw new ArgumentOutOfRangeException("type");
			}
		}
	}

	/// <summary>
	/// Walks text one char at a time: a char accepted by eval_k expands through the static eval_b,
	/// and any other char becomes one lowercase string token spanning one char, e.g. offset 10,
	/// index 2 gives 12..13.
	/// </summary>
	public IEnumerable<gh_eval_a1> eval_b(string text, int offset)
	{
		gh_eval_aet character = new gh_eval_aet('中');
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			if (character.eval_k(c))
			{
				foreach (gh_eval_a1 reading in eval_b(character, c, offset + index, true))
				{
					yield return reading;
				}
			}
			else
			{
				gh_eval_a1 token = default(gh_eval_a1);
				gh_eval_az span = default(gh_eval_az);
				span.eval_a = offset + index;
				span.eval_b = offset + index + 1;
				span.eval_c = character.eval_j();
				token.eval_a5(span);
				token.b = FluentNHibernate.Utils.Extensions.ToLowerInvariantString((object)c);
				yield return token;
			}
		}
	}

	/// <summary>
	/// Same walk as eval_b, but its tokens carry single chars taken from the static eval_a.
	/// </summary>
	public IEnumerable<gh_eval_a2> eval_a(string text, int offset)
	{
		gh_eval_aet character = new gh_eval_aet('中');
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];
			if (character.eval_k(c))
			{
				foreach (gh_eval_a2 reading in eval_a(character, c, offset + index, true))
				{
					yield return reading;
				}
			}
			else
			{
				gh_eval_a2 token = default(gh_eval_a2);
				gh_eval_az span = default(gh_eval_az);
				span.eval_a = offset + index;
				span.eval_b = offset + index + 1;
				span.eval_c = character.eval_j();
				token.eval_a5(span);
				token.b = char.ToLowerInvariant(c);
				yield return token;
			}
		}
	}

	/// <summary>
	/// Uses eval_d when primary and c otherwise; only consecutive equal readings collapse, so
	/// readings x, x, y, x yield x, y, x, each spanning one char.
	/// </summary>
	public static IEnumerable<gh_eval_a1> eval_b(gh_eval_aet character, char value, int offset, bool primary = true)
	{
		string last = null;
		for (int index = 0; index < character.eval_l(); index++)
		{
			gh_eval_aex reading = character.eval_h()[index];
			string current = primary ? reading.eval_d : reading.c;
			if (current == last)
			{
				continue;
			}
			last = current;
			gh_eval_a1 token = default(gh_eval_a1);
			token.eval_a5(new gh_eval_az
			{
				eval_a = offset,
				eval_b = offset + 1,
				eval_c = character.eval_j()
			});
			token.b = current;
			yield return token;
		}
	}

	public static IEnumerable<gh_eval_a2> eval_a(gh_eval_aet character, char value, int offset, bool primary = true)
	{
		// Because last starts as '\0', a first reading whose char is '\0' is skipped as well.
		char last = '\0';
		for (int index = 0; index < character.eval_l(); index++)
		{
			gh_eval_aex reading = character.eval_h()[index];
			char current = primary ? reading.eval_f : reading.eval_e;
			if (current == last)
			{
				continue;
			}
			last = current;
			gh_eval_a2 token = default(gh_eval_a2);
			token.eval_a5(new gh_eval_az
			{
				eval_a = offset,
				eval_b = offset + 1,
				eval_c = character.eval_j()
			});
			token.b = current;
			yield return token;
		}
	}

	/// <summary>
	/// Odometer over reading indices: the rightmost position advances first, and when it is
	/// exhausted, the next position leftward that can still advance is bumped and every position to
	/// its right resets to 0. With reading counts 2 and 3, it yields 00, 01, 02, 10, 11, 12.
	/// </summary>
	private IEnumerable<ValueTuple<string, string>> EnumerateCombinations(gh_eval_aet[] characters, int length)
	{
		int[] indices = _readingIndices;
		for (int index = 0; index < length; index++)
		{
			indices[index] = 0;
		}
		int offsetFromEnd = 0;
		bool hasMore = true;
		while (hasMore)
		{
			// BuildCombination sets hasMore again if any position is not on its last reading, so
			// the all-last combination is still yielded before the loop ends.
			hasMore = false;
			ValueTuple<string, string> combination = BuildCombination(characters, length, indices, ref hasMore);
			yield return combination;
			int position = length - 1 - offsetFromEnd;
			if (indices[position] < ReadingCount(characters[position]) - 1)
			{
				indices[position]++;
				continue;
			}
			while (position > 0)
			{
				offsetFromEnd++;
				position = length - 1 - offsetFromEnd;
				if (indices[position] < ReadingCount(characters[position]) - 1)
				{
					indices[position]++;
					for (int next = position + 1; next < length; next++)
					{
						indices[next] = 0;
					}
					offsetFromEnd = 0;
					break;
				}
			}
		}
	}

	private static int ReadingCount(gh_eval_aet character)
	{
		// A null slot has zero readings, so index 0 is never below the limit of -1 and the carry
		// passes over it.
		return character is null ? 0 : character.eval_l();
	}

	private ValueTuple<string, string> BuildCombination(gh_eval_aet[] characters, int length, int[] indices, ref bool hasMore)
	{
		StringBuilder full = _fullBuilder;
		StringBuilder initials = _initialsBuilder;
		for (int index = 0; index < length; index++)
		{
			gh_eval_aet character = characters[index];
			if (character is null)
			{
				continue;
			}
			if (indices[index] != character.eval_l() - 1)
			{
				hasMore = true;
			}
			string reading = character.eval_i()[indices[index]];
			// The full form drops the reading's final char and the initials take its first, so a
			// reading "abc" adds "ab" and "a".
			full.Append(reading.AsSpan(0, reading.Length - 1));
			initials.Append(reading.AsSpan(0, 1));
		}
		ValueTuple<string, string> result = new ValueTuple<string, string>(full.ToString(), initials.ToString());
		_fullBuilder.Clear();
		_initialsBuilder.Clear();
		return result;
	}

	/// <summary>
	/// Same odometer as EnumerateCombinations, but over gh_eval_ax items, with each item's reading
	/// count taken from eval_b.
	/// </summary>
	public IEnumerable<ValueTuple<string, string>> eval_a(gh_eval_ax[] items, int length)
	{
		int[] indices = _readingIndices;
		for (int index = 0; index < length; index++)
		{
			indices[index] = 0;
		}
		int offsetFromEnd = 0;
		bool hasMore = true;
		while (hasMore)
		{
			hasMore = false;
			ValueTuple<string, string> combination = BuildCombination(items, length, indices, ref hasMore);
			yield return combination;
			int position = length - 1 - offsetFromEnd;
			if (indices[position] < ReadingCount(items[position]) - 1)
			{
				indices[position]++;
				continue;
			}
			while (position > 0)
			{
				offsetFromEnd++;
				position = length - 1 - offsetFromEnd;
				if (indices[position] < ReadingCount(items[position]) - 1)
				{
					indices[position]++;
					for (int next = position + 1; next < length; next++)
					{
						indices[next] = 0;
					}
					offsetFromEnd = 0;
					break;
				}
			}
		}
	}

	private static int ReadingCount(gh_eval_ax item)
	{
		return item == null ? 0 : item.eval_b;
	}

	private ValueTuple<string, string> BuildCombination(gh_eval_ax[] items, int length, int[] indices, ref bool hasMore)
	{
		StringBuilder full = _fullBuilder;
		StringBuilder initials = _initialsBuilder;
		for (int index = 0; index < length; index++)
		{
			gh_eval_ax item = items[index];
			if (item == null)
			{
				continue;
			}
			// An item with no readings adds its own text a unchanged to both strings.
			if (item.eval_b != 0)
			{
				if (indices[index] != item.eval_b - 1)
				{
					hasMore = true;
				}
				gh_eval_aex reading = item.eval_c[indices[index]];
				full.Append(reading.eval_d);
				initials.Append(reading.eval_f);
			}
			else
			{
				full.Append(item.a);
				initials.Append(item.a);
			}
		}
		ValueTuple<string, string> result = new ValueTuple<string, string>(full.ToString(), initials.ToString());
		_fullBuilder.Clear();
		_initialsBuilder.Clear();
		return result;
	}
}
