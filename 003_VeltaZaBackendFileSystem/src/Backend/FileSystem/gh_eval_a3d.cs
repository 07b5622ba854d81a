using Priravio.Redux;
using System.Text.Json;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

internal class gh_eval_a3d : gh_eval_bg5<gh_eval_a3b>, gh_eval_a21, System.IDisposable
{
	private readonly Microsoft.Extensions.Logging.ILogger logger;

	private gh_eval_ah9 localizer;

	private gh_eval_a24[] globalFilters;

	private System.Collections.Generic.Dictionary<string, gh_eval_a24[]> sourceFilters;

	public gh_eval_a3d(Microsoft.Extensions.Logging.ILogger<gh_eval_a3d> logger, Priravio.Globalization.ILocalize<gh_eval_a3d> localizer) : base(new gh_eval_a3b(), (gh_eval_bh3)1)
	{
		this.logger = logger;
		this.localizer = localizer;
		base.eval_am(new System.EventHandler<gh_eval_bih<gh_eval_a3b>>(this.OnStateChanged));
		base.eval_ai(new System.EventHandler<gh_eval_a3b>(this.OnStateReplaced));
	}

	public gh_eval_a24[] eval_j() => this.globalFilters;

	private void SetGlobalFilters(gh_eval_a24[] filters) => this.globalFilters = filters;

	public System.Collections.Generic.Dictionary<string, gh_eval_a24[]> eval_i() => this.sourceFilters;

	private void SetSourceFilters(System.Collections.Generic.Dictionary<string, gh_eval_a24[]> filters) => this.sourceFilters = filters;

	private void OnStateChanged(object sender, gh_eval_bih<gh_eval_a3b> e)
	{
		System.Collections.Immutable.ImmutableArray<gh_eval_a2w> rules = e.State.eval_d();
		this.eval_c(rules);
	}

	internal void eval_c(System.Collections.Immutable.ImmutableArray<gh_eval_a2w> rules)
	{
		var grouped = rules.ToLookup(r => r.SourceId);
		this.SetGlobalFilters(Enumerable.ToArray<gh_eval_a24>(this.CreateFilters(grouped[(string)null])));
		this.SetSourceFilters(grouped.Where(g => g.Key != null).ToDictionary(g => g.Key, new System.Func<System.Linq.IGrouping<string, gh_eval_a2w>, gh_eval_a24[]>(this.CreateFilterArray)));
	}

	private System.Collections.Generic.IEnumerable<gh_eval_a24> CreateFilters(System.Collections.Generic.IEnumerable<gh_eval_a2w> rules)
	{
		foreach (gh_eval_a2w rule in rules)
		{
			gh_eval_a24 filter;
			try
			{
				filter = gh_eval_a3d.a(rule, this.localizer);
			}
			catch (System.Exception exception)
			{
				this.logger.LogError(exception, "Failed to parse filter {Expression}: {Message}", new object[]
				{
					rule.Expression,
					exception.Message
				});
				continue;
			}
			if (filter != null)
			{
				yield return filter;
			}
		}
	}

	internal static gh_eval_a24 a(gh_eval_a2w entity, gh_eval_ah9 localizer)
	{
		if (entity == null)
		{
			throw new System.ArgumentNullException("entity");
		}
		string expression = entity.Expression;
		if (string.IsNullOrWhiteSpace(expression))
		{
			throw new System.ArgumentNullException("Expression");
		}
		string[] segments = SplitPath(expression);
		string joinedPath = string.Join(System.IO.Path.DirectorySeparatorChar.ToString(), segments);
		string filterType = entity.FilterType;
		switch (filterType)
		{
			case "Name":
				if (segments.Length == 1)
				{
					return new gh_eval_a24(entity, filterType, (gh_eval_ok)3, expression, segments[0], new System.Func<gh_eval_a2p, gh_eval_a22>(eval_e));
				}
				return new gh_eval_a24(entity, filterType, (gh_eval_ok)3, expression, segments[0], new System.Func<gh_eval_a2p, gh_eval_a22>(eval_f));
			case "Regex":
			case "RegexPath":
				try
				{
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);
					return new gh_eval_a27(entity, filterType, (gh_eval_ok)3, expression, regex, new System.Func<gh_eval_a2p, gh_eval_a22>(eval_i));
				}
				catch (System.Exception exception)
				{
					throw gh_eval_a3d.CreateRegexException(expression, exception, localizer);
				}
			case "FileSize":
				try
				{
					gh_eval_h4 range = System.Text.Json.JsonSerializer.Deserialize<gh_eval_h4>(expression);
					if (range is null)
					{
						throw new System.InvalidOperationException(gh_eval_aih.Localize(localizer, "表达式非法：{0}", new object[]
						{
							expression
						}));
					}
					return new gh_eval_a24(entity, filterType, (gh_eval_ok)3, expression, range, new System.Func<gh_eval_a2p, gh_eval_a22>(MatchSize));
				}
				catch (System.Exception exception)
				{
					throw new System.InvalidOperationException(gh_eval_aih.Localize(localizer, "表达式 '{0}' 非法：{1}", new object[]
					{
						expression,
						exception.Message
					}), exception);
				}
			case "RegexName":
				try
				{
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);
					return new gh_eval_a27(entity, filterType, (gh_eval_ok)3, expression, regex, new System.Func<gh_eval_a2p, gh_eval_a22>(eval_g));
				}
				catch (System.Exception exception)
				{
					throw gh_eval_a3d.CreateRegexException(expression, exception, localizer);
				}
			case "AbsolutePath":
				return new gh_eval_a24(entity, filterType, (gh_eval_ok)3, expression, joinedPath, new System.Func<gh_eval_a2p, gh_eval_a22>(MatchPathPrefix));
			case "ExtensionName":
				return new gh_eval_a24(entity, filterType, (gh_eval_ok)3, expression, joinedPath, new System.Func<gh_eval_a2p, gh_eval_a22>(eval_j));
			case "FileTextLength":
				return null;
			case "RegexDirectory":
				try
				{
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);
					return new gh_eval_a27(entity, filterType, (gh_eval_ok)1, expression, regex, new System.Func<gh_eval_a2p, gh_eval_a22>(eval_h));
				}
				catch (System.Exception exception)
				{
					throw gh_eval_a3d.CreateRegexException(expression, exception, localizer);
				}
			default:
				if (string.IsNullOrEmpty(entity.FilterType))
				{
					return null;
				}
				throw new System.NotSupportedException(gh_eval_aih.Localize(localizer, "FilterType {0} not supported", new object[]
				{
					entity.FilterType
				}));
		}
	}

	private static System.InvalidOperationException CreateRegexException(string expression, System.Exception exception, gh_eval_ah9 localizer) => new System.InvalidOperationException(gh_eval_aih.Localize(localizer, "正则表达式 '{0}' 非法：{1}", new object[]
	{
		expression,
		exception.Message
	}), exception);

	internal static gh_eval_a22 eval_j(gh_eval_a2p A_0)
	{
		if (A_0.c.eval_b().EndsWith((string)A_0.eval_a, System.StringComparison.OrdinalIgnoreCase))
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	internal static gh_eval_a22 eval_i(gh_eval_a2p A_0)
	{
		if (((System.Text.RegularExpressions.Regex)A_0.eval_a).IsMatch(A_0.c.eval_g()))
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	internal static gh_eval_a22 eval_h(gh_eval_a2p A_0)
	{
		string directory = A_0.c.eval_f();
		if (directory == null)
		{
			return gh_eval_a22.a;
		}
		if (((System.Text.RegularExpressions.Regex)A_0.eval_a).IsMatch(directory))
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	internal static gh_eval_a22 eval_g(gh_eval_a2p A_0)
	{
		if (((System.Text.RegularExpressions.Regex)A_0.eval_a).IsMatch(A_0.c.eval_d()))
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	internal static gh_eval_a22 eval_f(gh_eval_a2p A_0)
	{
		if (A_0.c.eval_g().Contains((string)A_0.eval_a, System.StringComparison.OrdinalIgnoreCase))
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	internal static gh_eval_a22 eval_e(gh_eval_a2p A_0)
	{
		string str = A_0.c.eval_g();
		string word = (string)A_0.eval_a;
		int start = 0;
		while (true)
		{
			int index = str.IndexOf(word, start, System.StringComparison.OrdinalIgnoreCase);
			if (index == -1)
			{
				return gh_eval_a22.c;
			}
			start = index + word.Length;
			if (index > 0 && !gh_eval_ac1.eval_a(str[index - 1]))
			{
				continue;
			}
			if (index + word.Length == str.Length || gh_eval_ac1.eval_a(str[index + word.Length]))
			{
				return gh_eval_a22.b;
			}
		}
	}

	private static gh_eval_a22 MatchPathPrefix(gh_eval_a2p A_0)
	{
		if (A_0.c.eval_g().StartsWith((string)A_0.eval_a, System.StringComparison.OrdinalIgnoreCase))
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	private static gh_eval_a22 MatchSize(gh_eval_a2p A_0)
	{
		gh_eval_h4 range = (gh_eval_h4)A_0.eval_a;
		System.Nullable<long> size = A_0.c.eval_a();
		if (!size.HasValue)
		{
			return gh_eval_a22.a;
		}
		long value = size.GetValueOrDefault();
		if (range.GreaterThan.HasValue && value > range.GreaterThan.GetValueOrDefault())
		{
			return gh_eval_a22.b;
		}
		if (range.LessThan.HasValue && value < range.LessThan.GetValueOrDefault())
		{
			return gh_eval_a22.b;
		}
		return gh_eval_a22.c;
	}

	public gh_eval_a23 nk(string path)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException("path");
		}
		gh_eval_a26 entry = new gh_eval_a26(default(gh_eval_ok), path);
		return this.a(in entry);
	}

	public gh_eval_a23 a(in gh_eval_a26 entry)
	{
		gh_eval_a24[] filters = this.eval_j();
		if (filters == null || filters.Length == 0)
		{
			return gh_eval_a23.eval_a;
		}
		return gh_eval_a2z.b<gh_eval_a24>(entry, filters);
	}

	public VeltaZa.Backend.FileSystem.Eval.FilterMatch<gh_eval_a24> eval_d(string path)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException("path");
		}
		return this.eval_c(new gh_eval_a26(default(gh_eval_ok), path));
	}

	public VeltaZa.Backend.FileSystem.Eval.FilterMatch<gh_eval_a24> eval_c(gh_eval_a26 entry)
	{
		gh_eval_a24[] filters = this.eval_j();
		if (filters == null || filters.Length == 0)
		{
			return new VeltaZa.Backend.FileSystem.Eval.FilterMatch<gh_eval_a24>(default(gh_eval_a23));
		}
		return gh_eval_a2z.eval_a<gh_eval_a24>(entry, filters);
	}

	private static string[] SplitPath(string path) => path.Split(new char[]
	{
		'\\',
		'/'
	}, System.StringSplitOptions.None);

	public gh_eval_a3d eval_h() => this;

	private void OnStateReplaced(object sender, gh_eval_a3b state) => this.eval_c(state.eval_d());

	protected override void eval_nl(bool A_0)
	{
		base.eval_nl(A_0);
		base.eval_an(new System.EventHandler<gh_eval_bih<gh_eval_a3b>>(this.OnStateChanged));
		base.eval_aj(new System.EventHandler<gh_eval_a3b>(this.OnStateReplaced));
	}

	gh_eval_a23 gh_eval_a21.a(in gh_eval_a26 A_0) => this.a(in A_0);

	private gh_eval_a24[] CreateFilterArray(System.Linq.IGrouping<string, gh_eval_a2w> group) => Enumerable.ToArray<gh_eval_a24>(this.CreateFilters(group));
}
