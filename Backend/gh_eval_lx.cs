/*
 * Filters search hits by regular expressions applied to the text rebuilt from each hit's term
 * vectors. The constructor collects the distinct field names used by all clauses into reusable
 * holders. For each hit, eval_dg fills those holders through gh_eval_py.eval_d and then tests
 * every clause against them. The holders are overwritten on every call.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;

internal class gh_eval_lx : gh_eval_lv
{
	private readonly gh_eval_kd[] clauses;

	private readonly string[] fieldNames;

	private readonly FieldText[] fieldTexts;

	public gh_eval_lx(gh_eval_kd[] clauses, Query query) : base(query)
	{
		this.clauses = clauses;
		// Distinct means a field named by several clauses is read only once per hit.
		fieldNames = clauses.SelectMany((gh_eval_kd clause) => clause.eval_p).Distinct().ToArray();
		fieldTexts = new FieldText[fieldNames.Length];
		for (int num = 0; num < fieldNames.Length; num++)
		{
			fieldTexts[num] = new FieldText
			{
				Name = fieldNames[num]
			};
		}
	}

	protected override bool eval_dg(ScoreDoc scoreDoc, AtomicReaderContext context, IndexSearcher searcher)
	{
		int doc = scoreDoc.Doc;
		for (int i = 0; i < fieldTexts.Length; i++)
		{
			FieldText fieldText = fieldTexts[i];
			Terms termVector = context.AtomicReader.GetTermVector(doc, fieldText.Name);
			if (termVector == null)
			{
				// Resetting to null stops text from the previous hit carrying over;
				// AnyFieldMatches skips null texts.
				fieldText.Text = null;
				continue;
			}
			string text = gh_eval_py.eval_d(termVector);
			fieldText.Text = text;
		}
		for (int j = 0; j < clauses.Length; j++)
		{
			gh_eval_kd clause = clauses[j];
			Regex regex = clause.eval_w;
			if (regex == null)
			{
				// A clause without a regex places no condition on the hit.
				continue;
			}
			// A Not clause rejects the hit if any of its fields matches, and a Must clause rejects
			// it if none match. Clauses with any other occurrence never change the result.
			if (clause.s == gh_eval_j8.Not)
			{
				if (AnyFieldMatches(fieldTexts, clause, regex))
				{
					return false;
				}
				continue;
			}
			if (clause.s == gh_eval_j8.Must && !AnyFieldMatches(fieldTexts, clause, regex))
			{
				return false;
			}
		}
		return true;
	}

	private static bool AnyFieldMatches(FieldText[] texts, gh_eval_j5 clause, Regex regex)
	{
		// Only the fields this clause names that had a term vector are tested, so a clause whose
		// fields all lack vectors never matches.
		return texts.Where((FieldText fieldText) => fieldText.Text != null && clause.eval_p.Contains(fieldText.Name)).Any((FieldText fieldText) => regex.IsMatch(fieldText.Text));
	}

	private class FieldText
	{
		public string Name;

		public string Text;
	}
}
