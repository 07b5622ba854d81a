/*
 * Turns files and archives into searchable text: archive entry names are listed, and an index
 * string is built from a file's physical path, icon or thumbnail, child names and extracted
 * content. The eval_r, eval_d, eval_q and eval_c wrappers pass a plain reader and an inner-archive
 * reader to an eval_b selector overload, and the result is passed through FilterText. Archive
 * listing first tries a streaming SharpCompress reader. If that fails, it falls back to
 * SevenZipExtractor or to a full extraction into a temporary folder. Instance state read here is
 * physicalRootPath, cachedReadOnly and iconService, plus the static ContentExtract switch.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem.Impl;

partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    private const bool safe_mode = false;
    private const bool 关闭提取压缩包里的文件 = true;
    private static readonly string[] archiveExtensions;
    private static readonly HashSet<string> archiveExtensionSet;
    private readonly Microsoft.Extensions.Logging.ILogger log;
    private readonly Microsoft.Extensions.Hosting.IHostEnvironment env;
    private readonly gh_eval_am3 contentExtractor;
    private static readonly int maxArchiveSize;

    /// <summary>
    /// Set once at type initialisation, and eval_c() creates the Redirect folder on disk as a side
    /// effect.
    /// </summary>
    private static string 重定向文件夹路径 = eval_c();
    private gh_eval_gi ext;
    private static readonly int maxArchiveEntries;
    private string physicalRootPath;
    private string trashPath;
    private bool cachedReadOnly;
    private gh_eval_amz iconService;
    /// <summary>
    /// Process-wide switch checked when the index text is built: when false, asset content is never
    /// extracted, even if the request names asset specs.
    /// </summary>
    public static bool ContentExtract = true;
    private Priravio.Text.HumanReadableTextResolver humanReadableTextResolver;
    private static bool initialized;

    private const string DrasaTecTempFolderName = "DrasaTecTemp";
    private const string ContentExtractTimeoutSettingKey = "ContentExtractTimeout";
    /// <summary>
    /// Default of seven seconds held for content extraction time limits.
    /// </summary>
    private static TimeSpan contentExtractTimeout = TimeSpan.FromSeconds(7);


    // 运行时字段，不用来储存数据
    [NonSerialized]
    private string myPath;

    /// <summary>
    /// Calls readInner only when the request's file is backed by a FileInfo and its settings ask
    /// for archive inner content; a missing settings object or a directory both fall back to
    /// readPlain.
    /// </summary>
    private async Task<string> eval_b(gh_eval_av9 request, Func<gh_eval_axi, string> readPlain, Func<gh_eval_axi, gh_eval_av9, Task<string>> readInner)
    {
        var useInner = false;
        var file = request.eval_b();
        if (file.Info is FileInfo)
        {
            var settings = request.eval_e;
            if (settings != null)
            {
                if (settings.ExtractArchiveInnerFileContent)
                    useInner = true;
            }
        }
        return useInner ? await readInner(file, request) : readPlain(file);
    }

    /// <summary>
    /// Same choice as the other overloads but without the FileInfo check, so directories can also
    /// take the inner path; both readers receive request.eval_d rather than request.eval_b().
    /// </summary>
    private Task<string> eval_b(gh_eval_av9 request, Func<gh_eval_axi, gh_eval_av9, Task<string>> readPlain, Func<gh_eval_axi, gh_eval_av9, Task<string>> readInner)
    {
        // 文件内容提取
        var useInner = false;
        var settings = request.eval_e;
        if (settings != null)
        {
            if (settings.ExtractArchiveInnerFileContent)
                useInner = true;
        }
        return useInner ? readInner(request.eval_d, request) : readPlain(request.eval_d, request);
    }

    private Task<string> eval_b(gh_eval_av9 request, Func<gh_eval_axi, Task<string>> readPlain, Func<gh_eval_axi, gh_eval_av9, Task<string>> readInner)
    {
        var useInner = false;
        var settings = request.eval_e;
        if (settings != null)
        {
            if (settings.ExtractArchiveInnerFileContent)
                useInner = true;
        }
        return useInner ? readInner(request.eval_d, request) : readPlain(request.eval_d);
    }

    /// <summary>
    /// Drops any directory part of an archive entry key, so "docs/a.txt" becomes "a.txt"; a key
    /// ending in a separator yields an empty name.
    /// </summary>
    private static string GetEntryFileName(string 名称s)
    {
        return Path.GetFileName(名称s);
    }

    /// <summary>
    /// Builds the index text for one item. Items with search mode 没有 return their archive listing
    /// directly, and only when that throws with a non-rethrown exception do they go through the
    /// full builder below.
    /// </summary>
    private async Task<string> eval_b(gh_eval_axi item, gh_eval_av9 request, IEnumerable<gh_eval_awd> parents)
    {
        if (item.DirectorySearchMode == gh_eval_axd.没有)
        {
            try { return eval_i(item); }
            catch (Exception ex)
            {
                // Exceptions that gh_eval_v2.iskk34 accepts propagate; all others are dropped and
                // the slower path is taken.
                if (gh_eval_v2.iskk34(ex))
                    throw;
            }
        }

        var 名称检索关键字s = item.屌781JjkwVqJ_k();
        var named名称会偶匹配s = item.屌781JjkwVqJ_k_eval_b() ?? string.Empty;
        // From here on the keyword is the Path.Combine of the keyword and the named match string,
        // so it is blank only when both parts are blank.
        名称检索关键字s = eval_b(名称检索关键字s, named名称会偶匹配s);
        var contentExtractTimeoutSettings = item.eval_i();

        return await this.contentExtractor.eval_b(async () =>
        {

            // Runs inside the content extractor's time-limited call; any early return of an empty
            // string drops the item from the text.
            if (item == null) return string.Empty;


            var content = string.Empty;
            var file = item ?? throw new ArgumentNullException();

            var sb = new StringBuilder();
            if (item.DirectorySearchMode != gh_eval_axd.没有)
            {
                if (file.FileType.eval_j == gh_eval_axj.eval_b)
                {
                    var nameStmptys = false;
                    if (string.IsNullOrWhiteSpace(名称检索关键字s))
                    {
                        nameStmptys = true;
                    }

                    // Mode B matches against parents: an item passes if any parent's parent name
                    // appears in its file name, or if the named string contains that parent name
                    // joined with the file name.
                    if (item.DirectorySearchMode == gh_eval_axd.B)
                    {
                        if (!nameStmptys)
                        {
                            var setpartent = parents.Any(x =>
                            {
                                var parentName = x.Parent?.Name;
                                if (string.IsNullOrWhiteSpace(parentName))
                                {
                                    return false;
                                }

                                var 名称会偶匹配 = file.Name.Contains(parentName, StringComparison.CurrentCultureIgnoreCase);
                                var pathMatch = named名称会偶匹配s.Contains(Path.Combine(parentName, file.Name));
                                return 名称会偶匹配 || pathMatch;
                            });
                            if (!setpartent)
                            {
                                return string.Empty;
                            }
                        }
                    }
                    else
                    {
                        // Other modes match the combined keyword against the file name, or the
                        // file name against the named string, both case-insensitively only on the
                        // first test.
                        if (!nameStmptys)
                        {
                            var 名称会偶匹配 = file.Name.Contains(名称检索关键字s, StringComparison.CurrentCultureIgnoreCase);
                            var pathMatch = named名称会偶匹配s.Contains(file.Name);
                            if (!(名称会偶匹配 || pathMatch))
                            {
                                return string.Empty;
                            }
                        }
                    }
                }

                var finallResultPath = Path.Combine(physicalRootPath, file.Path);


                sb.Append(finallResultPath);
            }

            // Icons are only added when the cached read-only flag is false; images and the isDODO
            // type get a generated thumbnail line.
            if (cachedReadOnly == false)
            {
                if (file.FileType.isImage || file.FileType.isDODO)
                {
                    var thumb = iconService.eval_c(file);
                    sb.AppendLine(thumb);
                }
                else if (file.SmallIcon is { } iconPath)
                {
                    sb.Append(iconPath);
                }
                else if (file.FileType.eval_w == gh_eval_amc.eval_bi)
                {

                    var parentDir = item.GetParentDir();
                    // Only the parent folder's image thumbnail is used, and only when no asset
                    // specs were requested; in any other case the text built so far is returned
                    // and content extraction is skipped.
                    if (parentDir is null || parentDir.FileType.eval_j != gh_eval_axj.eval_b || !parentDir.FileType.isImage || request.AssetSpecs.Length != 0) return sb.ToString();
                    var thumb = iconService.eval_c(parentDir);
                    sb.AppendLine(thumb);
                }
            }


            if (item.DirectorySearchMode != gh_eval_axd.没有)
            {
                foreach (var xfile in item.eval_k())
                {
                    sb.AppendLine(xfile.Name);
                }
            }


            // A failed extraction whose exception is not rethrown is indexed as its ex.ToString()
            // text instead of being lost.
            if (request.AssetSpecs.Length != 0 && ContentExtract)
            {
                try { content = await eval_d(item, request); }
                catch (Exception ex)
                {
                    if (gh_eval_v2.iskk34(ex))
                        throw;
                    content = ex.ToString();
                }

            }

            if (content.Length > 0)
            {
                // The closing tag follows the newline from AppendLine, so content sits on its own
                // lines between the tags.
                sb.Append("<file>");
                sb.AppendLine(content);
                sb.Append("</file>");
            }

            return sb.ToString();
        }, contentExtractTimeoutSettings == gh_eval_aaj.eval_b ? TimeSpan.FromSeconds(contentExtractTimeoutSettings.TotalSeconds) : TimeSpan.Zero);
    }

    private static string eval_b(string path, string name)
    {
        return Path.Combine(path, name ?? "");

    }

    /// <summary>
    /// Builds a per-archive folder under the temp ExtractInner folder, named from the source name
    /// and the first six hex digits of a new GUID, for example "a.zip-3f9c1e".
    /// </summary>
    private static string eval_c(FileSystemInfo source)
    {
        var path = Path.Combine(Path.GetTempPath(), DrasaTecTempFolderName, "ExtractInner");
        var path2 = $"{source.Name}-{Guid.NewGuid().ToString("N")[..6]}";
        var result = Path.Combine(path, path2);

        switch (Directory.Exists(path))
        {
            case false:
                Directory.CreateDirectory(path);
                break;
        }

        if (Directory.Exists(result))
        {
            Directory.Delete(result);
        }
        else
        {
            Directory.CreateDirectory(result);
        }

        return result;
    }

    private static string eval_c()
    {
        var temp = Path.Combine(Path.GetTempPath(), DrasaTecTempFolderName, "Redirect");
        if (Directory.Exists(temp) == false)
        {
            Directory.CreateDirectory(temp);
        }

        return temp;
    }

    /// <summary>
    /// The plain reader ignores its item argument and reads through ext using the request's own
    /// file.
    /// </summary>
    private async Task<string> eval_r(gh_eval_av9 request)
    {
        var text = await eval_b(request, async (_) => await ext.eval_o(request.eval_b()), (e, req) => this.eval_d(e, req));
        return VeltaZa.ContentExtract.ContentExtract.FilterText(this.humanReadableTextResolver, text);
    }
    private async Task<string> eval_d(gh_eval_axi item, gh_eval_av9 request)
    {
        // The plain reader lists entries of the item passed in, not the one the selector supplies;
        // the inner reader is eval_e with the request.
        var text = await eval_b(request, (_) => eval_i(item), (e, req) => this.eval_e(e, req));
        return VeltaZa.ContentExtract.ContentExtract.FilterText(this.humanReadableTextResolver, text);
    }

    private static string eval_i(gh_eval_axi item)
    {
        var cnt = eval_e(item);
        return eval_o(cnt);
    }

    /// <summary>
    /// Lists archive entry names one per line, trying the SharpCompress reader first and falling
    /// back only when eval_c(ex) does not demand a rethrow.
    /// </summary>
    private static string eval_o(FileInfo file)
    {
        try { return eval_n(file); }
        catch (Exception ex)
        {
            if (eval_c(ex))
                throw;
        }

        var size = 0;
        var stream = file.OpenRead();
        using (stream)
        {
            if (gh_eval_v2.eval_e())
            {
                using var seven = new SevenZipExtractor.ArchiveFile(stream, null, null);
                // The using declaration disposes the archive when the block ends, so finalization
                // is not also needed.
                GC.SuppressFinalize(seven);

                var files = seven.Entries;
                foreach (var i in files)
                {
                    // The first pass sizes the buffer for name plus newline: entries "a/b.txt" and
                    // "c.bin" give 8 + 6 = 14, while only "b.txt\nc.bin\n", 12 chars, is written
                    // because directory parts are stripped.
                    size += i.FileName.Length + 1;
                }

                var newLine = '\n';
                var str = new gh_eval_wv(size);
                try
                {
                    foreach (var i in files)
                    {

                        str.eval_f(GetEntryFileName(i.FileName));

                        str.eval_e(newLine);

                    }

                    return str.ToString();
                }
                finally
                {
                    // Runs after the string is produced, even when writing an entry throws.
                    str.eval_c();
                }
            }

            // Without the SevenZipExtractor path, the whole archive is unpacked to a temp folder
            // and only its top-level names are listed before the folder is deleted recursively.
            var qsb = new StringBuilder();
            var path = eval_c(file);
            SevenZipLib.SevenZip.ExtractToDir(file.FullName, path, true, true, null);
            var dir = new DirectoryInfo(path);
            var fss = dir.GetFileSystemInfos();
            foreach (var i in fss)
            {
                qsb.AppendLine(i.Name);
            }

            Directory.Delete(path, true);
            return qsb.ToString();
        }
    }

    private async Task<string> eval_q(gh_eval_av9 request)
    {
        var text = await eval_b(request, async (_) => await eval_n(request), (e, req) => eval_c(e, req));

        return VeltaZa.ContentExtract.ContentExtract.FilterText(this.humanReadableTextResolver, text);
    }
    /// <summary>
    /// Same pattern as eval_d but with the SharpCompress-only listing as the plain reader and
    /// eval_l as the inner reader.
    /// </summary>
    private async Task<string> eval_c(gh_eval_axi item, gh_eval_av9 request)
    {
        var txt = await eval_b(request, (_) => eval_h(item), (_, req) => eval_l(_, req));

        return VeltaZa.ContentExtract.ContentExtract.FilterText(this.humanReadableTextResolver, txt);
    }

    private static string eval_h(gh_eval_axi item)
    {
        var minput = eval_e(item);
        return eval_n(minput);
    }
    /// <summary>
    /// Streams entries forward with a SharpCompress reader without extracting data, writing one
    /// name per line in archive order.
    /// </summary>
    private static string eval_n(FileInfo file)
    {
        var sb = new StringBuilder();
        var stream2 = File.OpenRead(file.FullName);
        using (stream2)
        {
            var reader = SharpCompress.Readers.ReaderFactory.Open(stream2);
            using (reader)
            {
                while (reader.MoveToNextEntry())
                {
                    sb.AppendLine(GetEntryFileName(reader.Entry.Key));
                }

                return sb.ToString();
            }
        }
    }
}
