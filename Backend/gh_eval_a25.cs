/*
 * Sorts a flat list of filter rules into per-field arrays once, then classifies an entry by
 * checking those arrays in a fixed order. The constructor groups rules by their Field string and
 * sorts each group by Mode. Match then checks name, extension, absolute path, regex path, regex
 * name, regex directory and file size groups, and returns the first result that is not None. If no
 * group decides and the set holds at least one Include rule, a file entry is excluded, so include
 * rules act as an allow list for files.
 */
using System.Linq;

internal class FileFilterSet : IFileFilter
{
    private readonly FilterRule[] _rules;
    private readonly FilterRule[] _absolutePathRules;
    private readonly FilterRule[] _nameRules;
    private readonly FilterRule[] _extensionNameRules;
    private readonly RegexFilterRule[] _regexPathRules;
    private readonly RegexFilterRule[] _regexNameRules;
    private readonly RegexFilterRule[] _regexDirectoryRules;
    private readonly FilterRule[] _fileSizeRules;
    /// <summary>
    /// Set only in the constructor, and only when rules is not null; it drives the final fallback
    /// in Match that excludes files no group decided.
    /// </summary>
    private bool _hasIncludeRules;

    public RegexFilterRule[] RegexDirectoryRules => this._regexDirectoryRules;

    public RegexFilterRule[] RegexNameRules => this._regexNameRules;

    public RegexFilterRule[] RegexPathRules => this._regexPathRules;

    public FilterRule[] ExtensionNameRules => this._extensionNameRules;

    public FilterRule[] NameRules => this._nameRules;

    public FilterRule[] AbsolutePathRules => this._absolutePathRules;

    public FilterRule[] Rules => this._rules;

    public FileFilterSet(FilterRule[] rules)
    {
        this._rules = rules;
        // With null rules every group array stays null and _hasIncludeRules stays false, so Match
        // always returns None.
        if (rules == null)
            return;
        this._hasIncludeRules = rules.Any(rule => rule.Mode == FilterMode.Include);
        // Fields not named in the cases below are dropped here, but their rules still count toward
        // _hasIncludeRules.
        foreach (IGrouping<string, FilterRule> grouping in rules.GroupBy(rule => rule.Field))
        {
            // Rules within a group are sorted by the underlying value of their Mode enum, so the
            // arrays given to FilterMatcher are in that order.
            IOrderedEnumerable<FilterRule> ordered = grouping.OrderBy(rule => rule.Mode);
            switch (grouping.Key)
            {
                case "Name":
                    this._nameRules = ordered.ToArray();
                    break;
                case "ExtensionName":
                    this._extensionNameRules = ordered.ToArray();
                    break;
                case "AbsolutePath":
                    this._absolutePathRules = ordered.ToArray();
                    break;
                // Regex and RegexPath fill the same array. If both fields occur, the group that
                // appears later in rules replaces the earlier one rather than merging with it.
                case "Regex":
                case "RegexPath":
                    // Cast throws InvalidCastException if any rule in these groups is not a
                    // RegexFilterRule.
                    this._regexPathRules = ordered.Cast<RegexFilterRule>().ToArray();
                    break;
                case "RegexName":
                    this._regexNameRules = ordered.Cast<RegexFilterRule>().ToArray();
                    break;
                case "RegexDirectory":
                    this._regexDirectoryRules = ordered.Cast<RegexFilterRule>().ToArray();
                    break;
                case "FileSize":
                    this._fileSizeRules = ordered.ToArray();
                    break;
            }
        }
    }

    public FilterResult Match(string path)
    {
        // Kind is Unknown here, so the include-rule fallback at the end of the other overload
        // never applies to string lookups; they return None when no group decides.
        FileFilterContext context = new FileFilterContext(FileEntryKind.Unknown, path);
        return this.Match(in context);
    }

    public FilterResult Match(in FileFilterContext context)
    {
        FilterRule[] nameRules = this._nameRules;
        if (nameRules != null && nameRules.Length > 0)
        {
            FilterResult result = FilterMatcher.Match<FilterRule>(context, nameRules);
            if (result != FilterResult.None)
                return result;
        }

        FilterRule[] extensionNameRules = this._extensionNameRules;
        if (extensionNameRules != null && extensionNameRules.Length > 0)
        {
            FilterResult result = FilterMatcher.Match<FilterRule>(context, extensionNameRules);
            if (result != FilterResult.None)
                return result;
        }

        FilterRule[] absolutePathRules = this._absolutePathRules;
        if (absolutePathRules != null && absolutePathRules.Length > 0)
        {
            FilterResult result = FilterMatcher.Match<FilterRule>(context, absolutePathRules);
            if (result != FilterResult.None)
                return result;
        }

        RegexFilterRule[] regexPathRules = this._regexPathRules;
        if (regexPathRules != null && regexPathRules.Length > 0)
        {
            FilterResult result = FilterMatcher.Match<RegexFilterRule>(context, regexPathRules);
            if (result != FilterResult.None)
                return result;
        }

        RegexFilterRule[] regexNameRules = this._regexNameRules;
        if (regexNameRules != null && regexNameRules.Length > 0)
        {
            FilterResult result = FilterMatcher.Match<RegexFilterRule>(context, regexNameRules);
            if (result != FilterResult.None)
                return result;
        }

        RegexFilterRule[] regexDirectoryRules = this._regexDirectoryRules;
        if (regexDirectoryRules != null && regexDirectoryRules.Length > 0)
        {
            FilterResult result = FilterMatcher.Match<RegexFilterRule>(context, regexDirectoryRules);
            if (result != FilterResult.None)
                return result;
        }

        // Size rules are skipped entirely when the context reports no size.
        if (context.GetFileSize().HasValue)
        {
            FilterRule[] fileSizeRules = this._fileSizeRules;
            if (fileSizeRules != null && fileSizeRules.Length > 0)
            {
                FilterResult result = FilterMatcher.Match<FilterRule>(context, fileSizeRules);
                if (result != FilterResult.None)
                    return result;
            }
        }

        // Example: with a single Include rule on ExtensionName, a file no group decides on reaches
        // this point and is excluded, while a directory in the same case returns None.
        if (this._hasIncludeRules && context.Kind == FileEntryKind.File)
            return FilterResult.Excluded;

        return FilterResult.None;
    }

    /// <summary>
    /// The explicit interface member forwards to the public overload, so callers through
    /// IFileFilter get the same evaluation.
    /// </summary>
    FilterResult IFileFilter.Match(in FileFilterContext context) => this.Match(in context);
}
