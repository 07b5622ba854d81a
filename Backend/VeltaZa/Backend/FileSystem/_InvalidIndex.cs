/*
 * Startup check that loads every stored index record through an NHibernate session and reports
 * whether any record has an index version below 4. The report holds at most one item. An empty
 * report is returned as null, not as an empty sequence.
 */
using Collections.Pooled;
using NHibernate.Linq;
using Priravio.Data;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem
{
    class FileSystemStartup : IStartupCheck, INamedStartupItem
    {
        public string Name => "FileSystemStartup";

        public async System.Threading.Tasks.ValueTask<IEnumerable<StartupCheckItem>> GetInvalidIndexReport(IIocResolver ioc)
        {
            var session = IocSessionExtensions.OpenSession(ioc);
            var result = new List<StartupCheckItem>();

            await AddInvalidIndex(session, result);

            if (result.Count == 0)
                return null!;

            return result;
        }

        private static async Task AddInvalidIndex(NHibernate.ISession session, List<StartupCheckItem> invalidIndices)
        {
            // All index records are read into memory before the scan, so the whole set is loaded
            // even when the first record is already old.
            var indices = await QueryableExtensions.ToEnumerableAsync(session.Query<IndexInfoDto>(), default);
            foreach (var index in indices)
            {
                //旧版本索引不支持排序搜索
                if (index.IndexVersion < 4)
                {
                    invalidIndices.Add(StartupCheckItem.Create("旧索引需要升级以支持排序搜索", null));
                    // Stopping at the first match means several old indices still produce a single
                    // report item.
                    break;
                }
            }
        }
    }
}
