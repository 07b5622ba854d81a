/*
 * Turns a path or FileSystemInfo into an entry by first asking the injected store for a stored one
 * and otherwise building one from the path. Option flags decide which of the two steps may run,
 * and null options allow both. The item methods wrap the resolved entry and attach file-system
 * info when it is available.
 */
using System.IO;
using System.Threading.Tasks;

internal class FileEntryResolver
{
    private gh_eval_aww _store;

    public FileEntryResolver(gh_eval_aww store)
    {
        _store = store;
    }

    public async Task<gh_eval_oo> ResolveAsync(string path, gh_eval_aws options = null)
    {
        if (options == null)
        {
            _ = gh_eval_aws.eval_b;
        }
        if (options == null || gh_eval_wc.a<gh_eval_awr>(options.eval_a(), gh_eval_awr.eval_c))
        {
            gh_eval_awk stored = await FindStoredAsync(path);
            if (stored != null)
            {
                return stored;
            }
        }
        // Reached when the store lookup was skipped or missed; without the eval_b flag, the method
        // returns null.
        if (options == null || options.eval_a().HasFlag(gh_eval_awr.eval_b))
        {
            return CreateFromPath(path);
        }
        return null;
    }

    public async Task<gh_eval_awk> FindStoredAsync(string path)
    {
        return await _store.eval_f(path);
    }

    public static gh_eval_oo CreateEntry(string path, gh_eval_ok kind = gh_eval_ok.eval_b)
    {
        return gh_eval_awu.a(path, kind);
    }

    public static gh_eval_oo CreateFromPath(string path)
    {
        return gh_eval_awu.eval_b(path);
    }

    public static gh_eval_oo CreateFromInfo(FileSystemInfo info)
    {
        return gh_eval_awu.eval_b(info);
    }

    public async Task<gh_eval_oo> ResolveAsync(FileSystemInfo info)
    {
        // Unlike the string overload, this ignores options and builds from the info whenever the
        // store misses.
        gh_eval_oo stored = await _store.eval_f(info.FullName);
        if (stored != null)
        {
            return stored;
        }
        return gh_eval_awo.eval_a(info, null, null);
    }

    public async Task<gh_eval_axi> ResolveItemAsync(string path, gh_eval_aws options = null)
    {
        gh_eval_oo entry = await ResolveAsync(path, options);
        if (entry == null)
        {
            return null;
        }
        if (entry is gh_eval_awk stored)
        {
            FileSystemInfo info = stored.eval_b();
            if (info != null)
            {
                return gh_eval_a5v.eval_a(entry, info);
            }
        }
        // The cast throws InvalidCastException if the entry is not a gh_eval_ol.
        return new gh_eval_axi((gh_eval_ol)entry);
    }

    public async Task<gh_eval_axi> ResolveItemAsync(FileSystemInfo info, gh_eval_aws options = null)
    {
        // The supplied info is attached even when the entry came from the store.
        gh_eval_oo entry = await ResolveAsync(info.FullName, options);
        if (entry == null)
        {
            return null;
        }
        return gh_eval_a5v.eval_a(entry, info);
    }
}
