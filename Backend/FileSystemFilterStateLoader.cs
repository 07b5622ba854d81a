/*
 * Loads the stored ignore rules through the NHibernate session and wraps them in a new
 * FileSystemFilterState. If no rows come back, it builds a default set: platform rules first, then
 * common name and extension rules. Each default gets a fresh Guid id and a creation time and is
 * saved. That seeded list then becomes the state's rules, so once rows exist the defaults are not
 * added again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;
using VeltaZa.Backend.FileSystem;

internal class FileSystemFilterStateLoader : Object, IStateLoader<FileSystemFilterState>
{
    private readonly ISession session;

    public FileSystemFilterStateLoader(ISession session)
    {
        this.session = session;
    }

    public async Task<FileSystemFilterState> LoadStateAsync()
    {
        List<FileSystemIgnore> list = await session.Query<FileSystemIgnore>().ToListAsync();
        // An empty or null result is treated as a first run that needs seeding.
        if (list == null || list.Count == 0)
        {
            FileSystemIgnore[] commonFilters = new FileSystemIgnore[]
            {
                new FileSystemIgnore { Expression = "node_modules", FilterType = "Name" },
                new FileSystemIgnore { Expression = "npm-cache", FilterType = "Name" },
                new FileSystemIgnore { Expression = ".git", FilterType = "Name" },
                new FileSystemIgnore { Expression = ".DS_Store", FilterType = "Name" },
                new FileSystemIgnore { Expression = ".nuget", FilterType = "Name" },
                new FileSystemIgnore { Expression = ".npm", FilterType = "Name" },
                new FileSystemIgnore { Expression = ".db-wal", FilterType = "ExtensionName" },
                new FileSystemIgnore { Expression = ".js.map", FilterType = "ExtensionName" },
            };
            // Platform rules come first: on Windows the five Windows rules precede the eight
            // common ones, giving 13. On an OS that is neither Windows nor Linux, only the eight
            // common rules are seeded.
            list = GetPlatformFilters().Concat(commonFilters).ToList();
            foreach (FileSystemIgnore filter in list)
            {
                filter.Id = Guid.NewGuid().ToString();
                // A rule that already has a CreatedAt keeps it after DateTimeCheck.Require checks
                // it; unset rules get the current clock time.
                filter.CreatedAt = filter.CreatedAt == default(DateTime)
                    ? UtcClock.GetAccurateDateTime()
                    : DateTimeCheck.Require(filter.CreatedAt, "CreatedAt");
                // Each rule is flushed right after it is saved, so the rows are written one at a
                // time.
                await session.SaveAsync(filter);
                await session.FlushAsync();
            }
        }

        FileSystemFilterState x = new FileSystemFilterState();
        // A null list becomes a default ImmutableArray rather than an empty one.
        x.SetRules(list != null ? list.ToImmutableArray() : default(ImmutableArray<FileSystemIgnore>));
        return x;
    }

    /// <summary>
    /// Lazily yields the rules for the current OS; on Linux these are two name rules.
    /// </summary>
    private IEnumerable<FileSystemIgnore> GetPlatformFilters()
    {
        if (OperatingSystemInfo.IsRunningOnWindows())
        {
            yield return new FileSystemIgnore { Expression = "C:\\ProgramData", FilterType = "AbsolutePath" };
            yield return new FileSystemIgnore { Expression = "C:\\Program Files", FilterType = "AbsolutePath" };
            yield return new FileSystemIgnore { Expression = "C:\\Program Files (x86)", FilterType = "AbsolutePath" };
            yield return RecycleBinFilter.Instance.Rule;
            yield return new FileSystemIgnore { Expression = "C:\\Windows\\", FilterType = "AbsolutePath" };
        }
        else if (OperatingSystemInfo.IsRunningOnLinux())
        {
            yield return new FileSystemIgnore { Expression = ".wine", FilterType = "Name" };
            yield return new FileSystemIgnore { Expression = ".deepinwine", FilterType = "Name" };
        }
    }
}
