using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;

internal class gh_eval_a3a : Object, gh_eval_bh0<gh_eval_a3b>
{
    private readonly ISession session;

    public gh_eval_a3a(ISession session)
    {
        this.session = session;
    }

    public async Task<gh_eval_a3b> eval_dq()
    {
        List<gh_eval_a2w> list = await session.Query<gh_eval_a2w>().ToListAsync();
        if (list == null || list.Count == 0)
        {
            gh_eval_a2w[] commonFilters = new gh_eval_a2w[]
            {
                new gh_eval_a2w { Expression = "node_modules", FilterType = "Name" },
                new gh_eval_a2w { Expression = "npm-cache", FilterType = "Name" },
                new gh_eval_a2w { Expression = ".git", FilterType = "Name" },
                new gh_eval_a2w { Expression = ".DS_Store", FilterType = "Name" },
                new gh_eval_a2w { Expression = ".nuget", FilterType = "Name" },
                new gh_eval_a2w { Expression = ".npm", FilterType = "Name" },
                new gh_eval_a2w { Expression = ".db-wal", FilterType = "ExtensionName" },
                new gh_eval_a2w { Expression = ".js.map", FilterType = "ExtensionName" },
            };
            list = GetPlatformFilters().Concat(commonFilters).ToList();
            foreach (gh_eval_a2w filter in list)
            {
                filter.Id = Guid.NewGuid().ToString();
                filter.CreatedAt = filter.CreatedAt == default(DateTime)
                    ? gh_eval_v5.eval_b()
                    : gh_eval_v7.Require(filter.CreatedAt, "CreatedAt");
                await session.SaveAsync(filter);
                await session.FlushAsync();
            }
        }

        gh_eval_a3b x = new gh_eval_a3b();
        x.eval_d(list != null ? list.ToImmutableArray() : default(ImmutableArray<gh_eval_a2w>));
        return x;
    }

    private IEnumerable<gh_eval_a2w> GetPlatformFilters()
    {
        if (gh_eval_v2.eval_e())
        {
            yield return new gh_eval_a2w { Expression = "C:\\ProgramData", FilterType = "AbsolutePath" };
            yield return new gh_eval_a2w { Expression = "C:\\Program Files", FilterType = "AbsolutePath" };
            yield return new gh_eval_a2w { Expression = "C:\\Program Files (x86)", FilterType = "AbsolutePath" };
            yield return gh_eval_a2u.eval_a.eval_b;
            yield return new gh_eval_a2w { Expression = "C:\\Windows\\", FilterType = "AbsolutePath" };
        }
        else if (gh_eval_v2.eval_c())
        {
            yield return new gh_eval_a2w { Expression = ".wine", FilterType = "Name" };
            yield return new gh_eval_a2w { Expression = ".deepinwine", FilterType = "Name" };
        }
    }
}
