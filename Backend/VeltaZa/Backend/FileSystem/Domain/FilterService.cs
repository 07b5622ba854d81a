/*
 * Turns a source's filter settings into one flat list of FileSystemIgnore rules, each stamped with
 * the hasher's hex hash as SourceId. Custom filters come first, then included and excluded
 * extension names, then an optional file-size exclusion and an optional text-length exclusion
 * built from the given limits or from defaults.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem.Domain;

internal static class FilterService
{
    /// <summary>
    /// Builds a new list each call. A null customFilters, filter or extension array adds no rules,
    /// and a null limits falls back to both default limits.
    /// </summary>
    public static List<FileSystemIgnore> ConvertToFolderIgnore(ModelHasher hasher, CustomFilterModel[] customFilters, Filter filter, FilterLimits limits, IObjectMapper objectMapper)
    {
        var includeResult = filter?.IncludeExtensions?.Select(p => ConvertToFilterIgnore(p, hasher, FilterFlags.Include)).ToArray();
        var excludeResult = filter?.ExcludeExtensions?.Select(p => ConvertToFilterIgnore(p, hasher, FilterFlags.Exclude)).ToArray();
        var customResult = customFilters?.Select(p =>
        {
            var filterIgnore = objectMapper.Map(p).To(new FileSystemIgnore());
            filterIgnore.SourceId = hasher.ToHexHash();
            // A CreatedAt left at default(DateTime) becomes the current UTC time; any other value
            // must pass DateTimeCheck.Require.
            filterIgnore.CreatedAt = p.CreatedAt == default
                ? DomainClock.UtcNow()
                : DateTimeCheck.Require(p.CreatedAt, "CreatedAt");
            return filterIgnore;
        }).ToArray();
        // Null or empty groups are dropped before flattening, so the order stays custom, include,
        // exclude.
        var allFilter1 = new[] { customResult, includeResult, excludeResult }.Where(p => p != null && p.Length > 0).SelectMany(p => p).ToList();
        var fileSizeFilter = limits?.FileSizeFilter;
        if (fileSizeFilter == null)
        {
            // With no size limit given, files over 100 megabytes are excluded; for example, a 150
            // MB file falls in the GreaterThan range.
            fileSizeFilter = new FileSizeFilter()
            {
                SkipGreaterThan = SizeConverter.FromMegabytes(100d)
            };
        }

        var skipGreaterThan = fileSizeFilter.SkipGreaterThan;
        if (skipGreaterThan != null)
            allFilter1.Add(new FileSystemIgnore()
            {
                SourceId = hasher.ToHexHash(),
                Expression = ConditionFormatter.Format(new RangeCondition()
                {
                    GreaterThan = skipGreaterThan.Value
                }),
                FilterType = "FileSize",
                FilterFlags = FilterFlags.Exclude,
                CreatedAt = DomainClock.UtcNow()
            });
        var textLengthFilter = limits?.TextLengthFilter;
        if (textLengthFilter == null)
        {
            // The default text limit sets only TruncateGreaterThan, which yields no rule here,
            // because only a non-null SkipGreaterThan adds an exclusion below.
            textLengthFilter = new TextFilter()
            {
                TruncateGreaterThan = 500000
            };
        }

        var textSkipGreaterThan = textLengthFilter.SkipGreaterThan;
        if (textSkipGreaterThan != null)
            allFilter1.Add(new FileSystemIgnore()
            {
                SourceId = hasher.ToHexHash(),
                Expression = ConditionFormatter.Format(new RangeCondition()
                {
                    GreaterThan = textSkipGreaterThan.Value
                }),
                FilterType = "FileTextLength",
                FilterFlags = FilterFlags.Exclude,
                CreatedAt = DomainClock.UtcNow()
            });

        return allFilter1;
    }

    /// <summary>
    /// The extension string is stored unchanged as the expression of an ExtensionName rule.
    /// </summary>
    private static FileSystemIgnore ConvertToFilterIgnore(string value, ModelHasher hasher, FilterFlags filterFlags)
    {
        return new FileSystemIgnore()
        {
            Expression = value,
            FilterFlags = filterFlags,
            SourceId = hasher.ToHexHash(),
            FilterType = "ExtensionName",
            CreatedAt = DomainClock.UtcNow()
        };
    }
}
