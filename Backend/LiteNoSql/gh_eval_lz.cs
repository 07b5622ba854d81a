/*
 * Splits text into tokens through the segmenter and can add filtered two- and three-length pieces
 * of longer strings. It turns them into gh_eval_h8 entries shifted by a caller offset. The
 * interface member forwards to axo, which drives Tokenize lazily.
 */
using System.Collections.Generic;
using System.Linq;
namespace LiteNoSql;
internal class gh_eval_lz : gh_eval_l2
{
	private readonly gh_eval_afk segmenter;

	private static readonly gh_eval_afq termFilter;

	public gh_eval_lz(gh_eval_afk segmenter)
	{
		this.segmenter = segmenter;
	}

	public IEnumerable<gh_eval_h8> axo(string text, in gh_eval_md options, int offset = 0)
	{
		// Tokenize counts positions from zero, so start moves them onto the caller's place in a
		// larger text.
		int start = offset;
		bool lowerCase = options.eval_b;
		return from token in Tokenize(text, gh_eval_afl.eval_b, true)
			select new gh_eval_h8(lowerCase ? token.a.ToLowerInvariant() : token.a, start + token.eval_b, start + token.eval_c, gh_eval_h7.eval_c);
	}

	private IEnumerable<gh_eval_ly> Tokenize(string text, gh_eval_afl mode = default, bool flag = true)
	{
		// Positions are a running total of segmenter piece lengths, and the extra sub-pieces never
		// advance it.
		int offset = 0;
		if (mode == default)
		{
			foreach (string word in segmenter.b(text, false, flag))
			{
				int length = word.Length;
				yield return new gh_eval_ly(word, offset, offset + length);
				offset += length;
			}
			yield break;
		}
		foreach (string word in segmenter.b(text, false, flag))
		{
			int length = word.Length;
			yield return new gh_eval_ly(word, offset, offset + length);
			if (length > 3)
			{
				// For length 5, index runs 0 to 2, giving three-length pieces at 0-3, 1-4 and 2-5
				// and two-length ones at 0-2, 1-3 and 2-4. The loop never reaches 3-5, so that
				// pair is added after it.
				for (int index = 0; index < length - 2; index++)
				{
					string trigram = gh_eval_wh.eval_a(word, index, 3);
					if (termFilter.eval_c(trigram))
					{
						yield return new gh_eval_ly(trigram, offset + index, offset + index + 3);
					}
					string bigram = gh_eval_wh.eval_a(word, index, 2);
					if (termFilter.eval_c(bigram))
					{
						yield return new gh_eval_ly(bigram, offset + index, offset + index + 2);
					}
				}
				string lastBigram = gh_eval_wh.eval_a(word, length - 2, 2);
				if (termFilter.eval_c(lastBigram))
				{
					yield return new gh_eval_ly(lastBigram, offset + length - 2, offset + length);
				}
			}
			else if (length > 2)
			{
				// A length-3 string gives only the pairs at 0-2 and 1-3, and a length of 2 or less
				// gives only itself.
				for (int index = 0; index < length - 1; index++)
				{
					string bigram = gh_eval_wh.eval_a(word, index, 2);
					if (termFilter.eval_c(bigram))
					{
						yield return new gh_eval_ly(bigram, offset + index, offset + index + 2);
					}
				}
			}
			offset += length;
		}
	}

	static gh_eval_lz()
	{
		// The filter is built once and shared by every instance.
		termFilter = gh_eval_afq.eval_b();
	}

	IEnumerable<gh_eval_h8> gh_eval_l2.eval_b(string text, in gh_eval_md options, int offset = 0)
	{
		return axo(text, in options, offset);
	}
}
