/*
 * Turns the ignore rules held in the store's FileSystemFilterState into compiled filter arrays and
 * checks file paths against them. Whenever the state changes or is replaced, ApplyRules groups the
 * rules by SourceId and parses each one through ParseFilter into a FilterDefinition that carries a
 * match delegate. Rules without a SourceId become the global array, and the rest go into a
 * per-source dictionary. Evaluate and FindMatch read only the global array and pass it to
 * FilterExtensions along with the entry. A rule that fails to parse is logged and dropped, so one
 * bad expression does not block the others.
 */
using Priravio.Redux;
using System.Text.Json;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;
using Priravio.Globalization;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Eval;

/// <summary>
/// Both filter collections are null until ApplyRules first runs, and Evaluate and FindMatch treat
/// null the same as an empty array.
/// </summary>
internal class FileSystemFilterStore : AsyncStore<FileSystemFilterState>, IFileSystemFilter, System.IDisposable
{
	private readonly Microsoft.Extensions.Logging.ILogger logger;

	private ILocalize localizer;

	/// <summary>
	/// Filters built from rules whose SourceId is null; this is the only set that Evaluate and
	/// FindMatch consult.
	/// </summary>
	private FilterDefinition[] globalFilters;

	/// <summary>
	/// Filters keyed by non-null SourceId, with each array in the order its rules appear in the
	/// group.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, FilterDefinition[]> sourceFilters;

	public FileSystemFilterStore(Microsoft.Extensions.Logging.ILogger<FileSystemFilterStore> logger, Priravio.Globalization.ILocalize<FileSystemFilterStore> localizer) : base(new FileSystemFilterState(), (StoreDispatchMode)1)
	{
		this.logger = logger;
		this.localizer = localizer;
		// Both handlers rebuild the filters, so incremental changes and whole-state replacement
		// both keep the arrays in step with the rules; eval_nl removes these handlers again.
		base.AddAfterChangeHandler(new System.EventHandler<StateChange<FileSystemFilterState>>(this.OnStateChanged));
		base.AddStateChangedHandler(new System.EventHandler<FileSystemFilterState>(this.OnStateReplaced));
	}

	public FilterDefinition[] GetGlobalFilters() => this.globalFilters;

	private void SetGlobalFilters(FilterDefinition[] filters) => this.globalFilters = filters;

	public System.Collections.Generic.Dictionary<string, FilterDefinition[]> GetSourceFilters() => this.sourceFilters;

	private void SetSourceFilters(System.Collections.Generic.Dictionary<string, FilterDefinition[]> filters) => this.sourceFilters = filters;

	private void OnStateChanged(object sender, StateChange<FileSystemFilterState> e)
	{
		System.Collections.Immutable.ImmutableArray<FileSystemIgnore> rules = e.State.GetRules();
		this.ApplyRules(rules);
	}

	/// <summary>
	/// Builds a new array and a new dictionary and swaps the references rather than editing the old
	/// ones, so a caller already holding an array from GetGlobalFilters keeps iterating the
	/// previous set unchanged.
	/// </summary>
	internal void ApplyRules(System.Collections.Immutable.ImmutableArray<FileSystemIgnore> rules)
	{
		var grouped = rules.ToLookup(r => r.SourceId);
		// The lookup returns an empty sequence for a key it lacks, so with no global rules this
		// stores an empty array, not null. ToArray also forces the lazy CreateFilters iterator, so
		// every parse runs now.
		this.SetGlobalFilters(Enumerable.ToArray<FilterDefinition>(this.CreateFilters(grouped[null])));
		this.SetSourceFilters(grouped.Where(g => g.Key != null).ToDictionary(g => g.Key, new System.Func<System.Linq.IGrouping<string, FileSystemIgnore>, FilterDefinition[]>(this.CreateFilterArray)));
	}

	/// <summary>
	/// Parsing happens only as the caller enumerates. A rule whose parse returns null, such as a
	/// FileTextLength rule or one with an empty FilterType, yields nothing.
	/// </summary>
	private System.Collections.Generic.IEnumerable<FilterDefinition> CreateFilters(System.Collections.Generic.IEnumerable<FileSystemIgnore> rules)
	{
		foreach (FileSystemIgnore rule in rules)
		{
			FilterDefinition filter;
			try
			{
				filter = FileSystemFilterStore.ParseFilter(rule, this.localizer);
			}
			catch (System.Exception exception)
			{
				this.logger.LogError(exception, "Failed to parse filter {Expression}: {Message}", new object[]
				{
					rule.Expression,
					exception.Message
				});
				// The failed rule is logged with its expression and skipped, so the remaining
				// rules in the group still become filters.
				continue;
			}
			if (filter != null)
			{
				yield return filter;
			}
		}
	}

	/// <summary>
	/// Maps one rule to a FilterDefinition and hands it a prepared operand (a segment string, the
	/// joined path, a Regex or a FileSizeRange), which the match delegate later reads back as
	/// FilterContext.Value. Throws ArgumentNullException for a null entity or a blank Expression,
	/// InvalidOperationException for a bad regex or bad size JSON, and NotSupportedException for an
	/// unknown non-empty FilterType.
	/// </summary>
	internal static FilterDefinition ParseFilter(FileSystemIgnore entity, ILocalize localizer)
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
		// Splits on both slash kinds, keeps empty segments, then rejoins them with the platform
		// separator. For example, "/var/log" gives the segments "", "var" and "log", and on a
		// platform whose separator is a backslash, joinedPath becomes "\var\log".
		string[] segments = SplitPath(expression);
		string joinedPath = string.Join(System.IO.Path.DirectorySeparatorChar.ToString(), segments);
		string filterType = entity.FilterType;
		switch (filterType)
		{
			case "Name":
				// A single segment such as "bin" is matched as a whole path component by
				// MatchNameSegment.
				if (segments.Length == 1)
				{
					return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, segments[0], new System.Func<FilterContext, FilterEvaluation>(MatchNameSegment));
				}
				return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, segments[0], new System.Func<FilterContext, FilterEvaluation>(MatchPathContains));
			case "Regex":
			case "RegexPath":
				try
				{
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);
					return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, regex, new System.Func<FilterContext, FilterEvaluation>(MatchRegexPath));
				}
				catch (System.Exception exception)
				{
					throw FileSystemFilterStore.CreateRegexException(expression, exception, localizer);
				}
			case "FileSize":
				try
				{
					// Deserialize returns null for the JSON literal null; the exception thrown for
					// that case is caught by the catch below and wrapped again with the expression
					// and its message.
					FileSizeRange range = System.Text.Json.JsonSerializer.Deserialize<FileSizeRange>(expression);
					if (range is null)
					{
						throw new System.InvalidOperationException(LocalizeExtension.Localize(localizer, "表达式非法：{0}", new object[]
						{
							expression
						}));
					}
					return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, range, new System.Func<FilterContext, FilterEvaluation>(MatchSize));
				}
				catch (System.Exception exception)
				{
					throw new System.InvalidOperationException(LocalizeExtension.Localize(localizer, "表达式 '{0}' 非法：{1}", new object[]
					{
						expression,
						exception.Message
					}), exception);
				}
			case "RegexName":
				try
				{
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);
					return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, regex, new System.Func<FilterContext, FilterEvaluation>(MatchRegexName));
				}
				catch (System.Exception exception)
				{
					throw FileSystemFilterStore.CreateRegexException(expression, exception, localizer);
				}
			case "AbsolutePath":
				return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, joinedPath, new System.Func<FilterContext, FilterEvaluation>(MatchPathPrefix));
			case "ExtensionName":
				return new FilterDefinition(entity, filterType, (FileEntryType)3, expression, joinedPath, new System.Func<FilterContext, FilterEvaluation>(MatchExtension));
			// FileTextLength rules produce no filter here, and CreateFilters drops the null.
			case "FileTextLength":
				return null;
			case "RegexDirectory":
				try
				{
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(expression, System.Text.RegularExpressions.RegexOptions.Compiled);
					return new FilterDefinition(entity, filterType, (FileEntryType)1, expression, regex, new System.Func<FilterContext, FilterEvaluation>(MatchRegexDirectory));
				}
				catch (System.Exception exception)
				{
					throw FileSystemFilterStore.CreateRegexException(expression, exception, localizer);
				}
			default:
				// A null or empty FilterType is ignored the same way instead of throwing.
				if (string.IsNullOrEmpty(entity.FilterType))
				{
					return null;
				}
				throw new System.NotSupportedException(LocalizeExtension.Localize(localizer, "FilterType {0} not supported", new object[]
				{
					entity.FilterType
				}));
		}
	}

	private static System.InvalidOperationException CreateRegexException(string expression, System.Exception exception, ILocalize localizer) => new System.InvalidOperationException(LocalizeExtension.Localize(localizer, "正则表达式 '{0}' 非法：{1}", new object[]
	{
		expression,
		exception.Message
	}), exception);

	/// <summary>
	/// Case-insensitive suffix test on the entry name, so a Value of ".log" matches "App.LOG".
	/// Returns b on a match and c otherwise.
	/// </summary>
	internal static FilterEvaluation MatchExtension(FilterContext A_0)
	{
		if (A_0.Entry.GetName().EndsWith((string)A_0.Value, System.StringComparison.OrdinalIgnoreCase))
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// Unless the pattern is anchored, the regex may match anywhere in the full path.
	/// </summary>
	internal static FilterEvaluation MatchRegexPath(FilterContext A_0)
	{
		if (((System.Text.RegularExpressions.Regex)A_0.Value).IsMatch(A_0.Entry.GetPath()))
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// An entry with no directory gets a rather than c.
	/// </summary>
	internal static FilterEvaluation MatchRegexDirectory(FilterContext A_0)
	{
		string directory = A_0.Entry.GetDirectory();
		if (directory == null)
		{
			return FilterEvaluation.a;
		}
		if (((System.Text.RegularExpressions.Regex)A_0.Value).IsMatch(directory))
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// Tests the regex against GetMatchName rather than against the full path.
	/// </summary>
	internal static FilterEvaluation MatchRegexName(FilterContext A_0)
	{
		if (((System.Text.RegularExpressions.Regex)A_0.Value).IsMatch(A_0.Entry.GetMatchName()))
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// Case-insensitive substring test on the whole path, with no regard for separators.
	/// </summary>
	internal static FilterEvaluation MatchPathContains(FilterContext A_0)
	{
		if (A_0.Entry.GetPath().Contains((string)A_0.Value, System.StringComparison.OrdinalIgnoreCase))
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// Looks for word as a complete path component, case-insensitively. For example, in the path
	/// "src/node_modules/x" the word "node_modules" is found at index 4 with '/' on both sides, so
	/// the method returns b. In "src/my_node_modules" it is found at index 7 after '_', nothing
	/// follows, and the method returns c.
	/// </summary>
	internal static FilterEvaluation MatchNameSegment(FilterContext A_0)
	{
		string str = A_0.Entry.GetPath();
		string word = (string)A_0.Value;
		int start = 0;
		while (true)
		{
			int index = str.IndexOf(word, start, System.StringComparison.OrdinalIgnoreCase);
			if (index == -1)
			{
				return FilterEvaluation.c;
			}
			// Moving start past the hit before the boundary checks lets the loop reach a later
			// occurrence when this one sits inside a longer name. Filters built by ParseFilter
			// never have an empty word, so start always moves forward.
			start = index + word.Length;
			if (index > 0 && !DirectoryPathHelper.IsDirectorySeparator(str[index - 1]))
			{
				continue;
			}
			// The end of the string counts as a boundary, so the last component of the path can
			// match.
			if (index + word.Length == str.Length || DirectoryPathHelper.IsDirectorySeparator(str[index + word.Length]))
			{
				return FilterEvaluation.b;
			}
		}
	}

	/// <summary>
	/// Case-insensitive prefix test against the joined path from ParseFilter; no separator is
	/// required after the prefix, so "C:\Temp" also matches "C:\Temporary".
	/// </summary>
	private static FilterEvaluation MatchPathPrefix(FilterContext A_0)
	{
		if (A_0.Entry.GetPath().StartsWith((string)A_0.Value, System.StringComparison.OrdinalIgnoreCase))
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// An entry without a size gets a. The two bounds are alternatives: with GreaterThan 100 and
	/// LessThan 10, a size of 500 or 5 returns b and a size of 50 returns c, and a bound that is
	/// missing is not checked.
	/// </summary>
	private static FilterEvaluation MatchSize(FilterContext A_0)
	{
		FileSizeRange range = (FileSizeRange)A_0.Value;
		System.Nullable<long> size = A_0.Entry.GetSize();
		if (!size.HasValue)
		{
			return FilterEvaluation.a;
		}
		long value = size.GetValueOrDefault();
		if (range.GreaterThan.HasValue && value > range.GreaterThan.GetValueOrDefault())
		{
			return FilterEvaluation.b;
		}
		if (range.LessThan.HasValue && value < range.LessThan.GetValueOrDefault())
		{
			return FilterEvaluation.b;
		}
		return FilterEvaluation.c;
	}

	/// <summary>
	/// Wraps a bare path in an entry with the default FileEntryType.
	/// </summary>
	public FilterResult Evaluate(string path)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException("path");
		}
		FilterEntry entry = new FilterEntry(default(FileEntryType), path);
		return this.Evaluate(in entry);
	}

	/// <summary>
	/// Consults only the global filters, not the per-source ones from GetSourceFilters. With no
	/// global filters, it returns FilterResult.eval_a without calling FilterExtensions.
	/// </summary>
	public FilterResult Evaluate(in FilterEntry entry)
	{
		FilterDefinition[] filters = this.GetGlobalFilters();
		if (filters == null || filters.Length == 0)
		{
			return FilterResult.eval_a;
		}
		return FilterExtensions.b<FilterDefinition>(entry, filters);
	}

	public VeltaZa.Backend.FileSystem.Eval.FilterMatch<FilterDefinition> FindMatch(string path)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException("path");
		}
		return this.FindMatch(new FilterEntry(default(FileEntryType), path));
	}

	/// <summary>
	/// Also uses only the global filters; with none, it returns a FilterMatch built from the
	/// default FilterResult.
	/// </summary>
	public VeltaZa.Backend.FileSystem.Eval.FilterMatch<FilterDefinition> FindMatch(FilterEntry entry)
	{
		FilterDefinition[] filters = this.GetGlobalFilters();
		if (filters == null || filters.Length == 0)
		{
			return new VeltaZa.Backend.FileSystem.Eval.FilterMatch<FilterDefinition>(default(FilterResult));
		}
		return FilterExtensions.FindMatch<FilterDefinition>(entry, filters);
	}

	private static string[] SplitPath(string path) => path.Split(new char[]
	{
		'\\',
		'/'
	}, System.StringSplitOptions.None);

	public FileSystemFilterStore eval_h() => this;

	/// <summary>
	/// Handles whole-state replacement by rebuilding from the new state's rules, the same way
	/// OnStateChanged does.
	/// </summary>
	private void OnStateReplaced(object sender, FileSystemFilterState state) => this.ApplyRules(state.GetRules());

	/// <summary>
	/// Runs the base logic first, then removes the two handlers added in the constructor.
	/// </summary>
	protected override void eval_nl(bool A_0)
	{
		base.eval_nl(A_0);
		base.RemoveAfterChangeHandler(new System.EventHandler<StateChange<FileSystemFilterState>>(this.OnStateChanged));
		base.RemoveStateChangedHandler(new System.EventHandler<FileSystemFilterState>(this.OnStateReplaced));
	}

	FilterResult IFileSystemFilter.a(in FilterEntry A_0) => this.Evaluate(in A_0);

	/// <summary>
	/// Supplies the dictionary value for ApplyRules; ToArray forces parsing of every rule in the
	/// group.
	/// </summary>
	private FilterDefinition[] CreateFilterArray(System.Linq.IGrouping<string, FileSystemIgnore> group) => Enumerable.ToArray<FilterDefinition>(this.CreateFilters(group));
}
