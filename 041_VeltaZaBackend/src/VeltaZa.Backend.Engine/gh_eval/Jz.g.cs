namespace VeltaZa.Backend.Engine;

using VeltaZa.Backend.Engine;

using System;
using System.Collections.Generic;
using System.Linq;


internal static class gh_eval_jz
{
	public static gh_eval_j4 eval_a(gh_eval_j7 exp)
	{
		{

			return new gh_eval_j4((gh_eval_ju)exp);
		}
	}
	public static bool eval_b(gh_eval_j0 exp)
	{
		{

			return exp.eval_m().Any(e => eval_a(e));
		}
	}
	public static bool eval_b(gh_eval_j1 exp)
	{
		{

			return exp.eval_c.Any(e => eval_a(e));
		}
	}
	public static bool eval_a(gh_eval_j5 exp)
	{
		if (exp.s != gh_eval_j8.Must || !exp.eval_i)
		{

			return false;
		}

		if (exp.eval_f || exp.eval_g)
		{

			return false;
		}

		return !exp.eval_h;
	}
	public static bool eval_a(this gh_eval_it v, gh_eval_it r)
	{
		if (v != gh_eval_it.Default)
		{

			return gh_eval_wc.a<gh_eval_it>(v, r);
		}

		return true;
	}

	public static gh_eval_it eval_a(this gh_eval_j1 exp)
	{
		{

			return eval_a(exp.b);
		}
	}

	public static gh_eval_it eval_a<T>(this T[] items) where T : gh_eval_ju
	{
		gh_eval_it ret = gh_eval_it.Default;
		for (int i = 0; i < items.Length; i++)
		{

			eval_a(items[i].eval_c, ref ret);
		}

		return ret;
	}

	public static gh_eval_it eval_a(this gh_eval_jv x)
	{
		gh_eval_it ret = gh_eval_it.Default;
		eval_a(x, ref ret);
		return ret;
	}
	public static gh_eval_it eval_a(this gh_eval_jv x, ref gh_eval_it ret)
	{
		switch (x)
		{
			case gh_eval_jv.PathHierarchy:
			case gh_eval_jv.FullMatch:
			case gh_eval_jv.UltraQuery:
			case gh_eval_jv.Regex:
				{

					ret |= gh_eval_it.Lexical;
					break;
				}
			case gh_eval_jv.Semantic:
				{

					ret |= gh_eval_it.Semantic;
					break;
				}
			case gh_eval_jv.Default:
				{

					break;
				}
			default:
				{

					throw new ArgumentOutOfRangeException();
				}
		}

		return ret;
	}

	public static gh_eval_it eval_a(gh_eval_it[] items)
	{
		gh_eval_it ret = gh_eval_it.Default;
		if (items != null)
		{
			if (items.Length > 0)
			{

				ret = gh_eval_it.Default;
				foreach (gh_eval_it item in items)
				{

					ret |= item;
				}
			}

			return ret;
		}

		return gh_eval_it.Default;
	}

	public static gh_eval_it eval_b(string[] items)
	{
		if (items == null || items.Length == 0)
		{

			return gh_eval_it.Default;
		}

		return eval_a(items);
	}

	private static gh_eval_it eval_a(string[] items)
	{
		gh_eval_it ret = gh_eval_it.Default;
		foreach (string item in items)
		{

			if (Enum.TryParse(item, out gh_eval_it e))
			{

				ret |= e;
			}
		}

		return ret;
	}

	public static bool eval_a<T>(this System.Collections.Generic.IEnumerable<T> list) where T : gh_eval_ju
	{
		return list.eval_a(x => x.b == gh_eval_j8.Default || x.b == gh_eval_j8.Should || x.b == gh_eval_j8.Must);
	}

	public static bool eval_a<T>(this System.Collections.Generic.IEnumerable<T> list, Func<T, bool> func) where T : gh_eval_ju
	{
		if (list != null)
		{

			return list.Any(func);
		}

		return false;
	}


	public static bool eval_a(this gh_eval_j0 exp)
	{
		return exp.eval_s().Any(x => ((IEnumerable<gh_eval_j5>)x.b.b).eval_a<gh_eval_j5>());
	}

	public static bool eval_a(this gh_eval_j0 exp, System.Func<gh_eval_j5, bool> call)
	{
		return exp.eval_s().Any(x => x.b.b.eval_a(call));
	}
	public static bool eval_b(this gh_eval_j2 exp)
	{
		return ((IEnumerable<gh_eval_j6>)exp.Items).eval_a();
	}

	public static bool eval_a(this gh_eval_j2 exp)
	{
		return exp.eval_a(gh_eval_jv.UltraQuery);
	}

	public static bool eval_a(this gh_eval_j2 exp, gh_eval_jv search_mode)
	{
		if (exp.Items != null && exp.Items.Length > 0)
		{

			return exp.Items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
		}

		return false;
	}

	public static bool eval_a(this IEnumerable<gh_eval_j7> items, gh_eval_jv search_mode)
	{
		return items.Any(x => x.SearchMode == search_mode || x.SearchMode.HasFlag(search_mode));
	}
	public static string eval_a(this IEnumerable<gh_eval_j7> resource)
	{
		return string.Join(' ', resource.Select(v => v.Text));
	}

	public static string eval_a(this IEnumerable<gh_eval_j5> resource)
	{
		return string.Join(' ', resource.Select(v => v.r));
	}



	public static bool eval_e(this gh_eval_j8 ks)
	{
		switch (ks)
		{
			case gh_eval_j8.Should:
			case gh_eval_j8.Default:
				{

					return true;
				}
		}

		return false;
	}

	public static bool eval_d(this gh_eval_j8 ks)
	{
		switch (ks)
		{
			case gh_eval_j8.Must:
				{

					break;
				}
			case gh_eval_j8.Not:
				{

					return true;
				}
			default:
				{
					return false;
				}
		}

		return true;
	}



	public static bool eval_c(this gh_eval_j8 ks)
	{
		return ks == gh_eval_j8.Must;
	}

	public static bool eval_b(this gh_eval_j8 ks)
	{
		switch (ks)
		{
			case gh_eval_j8.Should:
			case gh_eval_j8.Default:
			case gh_eval_j8.Must:
				{
					return true;
				}
		}

		return false;
	}

	public static bool eval_a(this gh_eval_j8 ks)
	{
		return ks == gh_eval_j8.Not;
	}
	public static IEnumerable<gh_eval_kd> eval_a(this IEnumerable<gh_eval_ju> exp)
	{
		return exp.Where(v => v is gh_eval_kd).Cast<gh_eval_kd>();
	}

	public static gh_eval_jy eval_a(ICollection<gh_eval_kd> expressions)
	{
		gh_eval_jo and = null;
		gh_eval_jo should = null;
		gh_eval_jo not = null;
		gh_eval_kd[] setBooleanClauses = expressions.Where(v => v.eval_f || v.eval_h).ToArray();
		gh_eval_kd[] setBool2Clauses = expressions.Where(v => v.eval_g || v.eval_h).ToArray();
		gh_eval_kd[] setMustNotBooleanClauses = expressions.Where(v => v.eval_i).ToArray();
		if (setBooleanClauses.Length != 0)
		{

			and = eval_b(setBooleanClauses);
		}

		if (setBool2Clauses.Length != 0)
		{

			should = eval_b(setBool2Clauses);
		}

		if (setMustNotBooleanClauses.Length != 0)
		{

			not = eval_b(setMustNotBooleanClauses);
		}

		return new gh_eval_jy(and, should, not);
	}
	public static gh_eval_jo eval_b(IEnumerable<gh_eval_kd> items)
	{
		var lb = items.ToLookup(c => c.eval_s.s);
		var rq = eval_a(lb[gh_eval_j8.Default].Concat(lb[gh_eval_j8.Should])).ToArray();
		gh_eval_jw[] c = eval_a(lb[gh_eval_j8.Must]).ToArray();
		gh_eval_jw[] n = eval_a(lb[gh_eval_j8.Not]).ToArray();
		return new gh_eval_jo(new gh_eval_jx(rq), new gh_eval_jx(c), new gh_eval_jx(n));
	}

	internal static IEnumerable<gh_eval_jw> eval_a(IEnumerable<gh_eval_kd> expressions)
	{
		foreach (gh_eval_kd item in expressions)
		{

			yield return new gh_eval_jw(item.r, item.eval_z, item.s, item.eval_u, item.eval_t, item.eval_w, item.eval_q);
		}

		yield break;
	}
}
