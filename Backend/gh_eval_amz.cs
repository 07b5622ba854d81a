/*
 * Decides which extension's text filter can read a file, and opens text readers over files. The
 * instance method eval_a(FileInfo, string) tries a preferred extension, then the file's own
 * extension, then one detected from its content. Each attempt loads a filter through the
 * Stream-based loaders, and the outcome is tallied per extension in the shared cache. Once either
 * tally for the looked-up extension passes 1000, that entry decides the result without another
 * attempt. The static reader methods do not use the cache and return null rather than throwing.
 */
using gh_eval_ail;
using IFilterTextReader.Exceptions;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using VeltaZa.RefLibrary.Utilities;

internal class gh_eval_amz
{
    private readonly ILogger logger;
    /// <summary>
    /// Per-extension tallies: eval_a counts successful filter loads and eval_b counts failures, as
    /// incremented by the two recording helpers at the end of the class.
    /// </summary>
    private readonly gh_eval_abn<string, gh_eval_amy> cache = new gh_eval_abn<string, gh_eval_amy>();

    public gh_eval_amz(ILogger<gh_eval_amz> logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Probes the file with detection parameters; null means it could not be opened or no filter
    /// loaded, and the error has already been logged.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private gh_eval_tn.eval_s LoadFilter(FileInfo fileInfo, string extension)
    {
        return this.eval_a(fileInfo, CreateDetectParameters(), extension);
    }

    /// <summary>
    /// Reports whether the lowercased argument is a key in the tally cache; null or empty input
    /// returns false without a lookup.
    /// </summary>
    public bool eval_a(string file)
    {
        if (string.IsNullOrEmpty(file))
        {
            return false;
        }
        var key = file.ToLowerInvariant();
        if (!this.cache.eval_b(key, out var info))
        {
            return false;
        }
        _ = info.eval_a;
        return true;
    }

    /// <summary>
    /// Returns the extension whose filter loaded, or null. gh_eval_v2.eval_e() must hold and the
    /// file must have an extension, checked in that order.
    /// </summary>
    public string eval_a(FileInfo fileInfo, string preffer = null)
    {
        if (!gh_eval_v2.eval_e())
        {
            return null;
        }
        var extension = fileInfo.Extension;
        if (string.IsNullOrEmpty(extension))
        {
            return null;
        }
        var extensionCache = this.cache;
        var key = extension.ToLowerInvariant();
        // A decided entry answers without touching the file: tallies 1500 and 200 return the
        // lowercased extension, while 300 and 1200 return null. Without one, the file must exist.
        if (this.cache.eval_b(key, out var info) && (info.eval_a > 1000 || info.eval_b > 1000))
        {
            return info.eval_a >= info.eval_b ? key : null;
        }
        if (!fileInfo.Exists)
        {
            return null;
        }
        // A preferred extension is tried first; success returns it, and failure records a miss and
        // falls through.
        if (!string.IsNullOrEmpty(preffer))
        {
            var prefferFilter = this.LoadFilter(fileInfo, preffer);
            if (prefferFilter != null)
            {
                eval_a(prefferFilter, info, extensionCache, preffer);
                return preffer;
            }
            eval_a(info, extensionCache, preffer);
        }
        // extension is non-empty here, so this branch runs whenever there is no preference or the
        // preference differs. It is the last attempt in that case and returns null on failure.
        if (!string.IsNullOrEmpty(extension) && (string.IsNullOrEmpty(preffer) || preffer != extension))
        {
            var extensionFilter = this.LoadFilter(fileInfo, extension);
            if (extensionFilter != null)
            {
                eval_a(extensionFilter, info, extensionCache, extension);
                return extension;
            }
            eval_a(info, extensionCache, extension);
            return null;
        }
        // Content detection is reached only when the preference equals the extension and loading
        // it failed.
        var detected = gh_eval_am7.eval_a(fileInfo);
        if (detected == null)
        {
            return null;
        }
        // A detected extension equal to the one already tried is not retried.
        if (detected == extension && (string.IsNullOrEmpty(preffer) || detected == preffer))
        {
            return null;
        }
        var detectedFilter = this.LoadFilter(fileInfo, detected);
        if (detectedFilter != null)
        {
            eval_a(detectedFilter, info, extensionCache, detected);
            return detected;
        }
        eval_a(info, extensionCache, detected);
        return null;
    }

    private static gh_eval_tj CreateDetectParameters()
    {
        var parameters = new gh_eval_tj();
        parameters.eval_l(value: false);
        parameters.eval_j(value: false);
        return parameters;
    }

    /// <summary>
    /// Stores the entry. Above 100000 entries it rebuilds from those with either counter over 1,
    /// keeping the 1000 with the highest combined count; counts 1 and 0 are dropped, while 2 and 0
    /// can survive. Returns the rebuilt cache or the original.
    /// </summary>
    private static gh_eval_abn<string, gh_eval_amy> AddToCache(gh_eval_abn<string, gh_eval_amy> extensionCache, string extension, gh_eval_amy info)
    {
        extensionCache.eval_b(extension, info);
        if (extensionCache.eval_b() > 100000)
        {
            extensionCache = new gh_eval_abn<string, gh_eval_amy>(extensionCache.Where(static entry => entry.Value.eval_a > 1 || entry.Value.eval_b > 1).OrderByDescending(static entry => entry.Value.eval_a + entry.Value.eval_b).Take(1000));
        }
        return extensionCache;
    }

    public static TextReader eval_b(FileInfo file)
    {
        return eval_a(file.FullName, file.Extension);
    }

    /// <summary>
    /// Returns a reader only when its eval_d() reports CanRead; otherwise the reader is disposed.
    /// Any exception yields null instead of propagating.
    /// </summary>
    public static TextReader eval_a(string file, string extension)
    {
        try
        {
            var reader = new gh_eval_ti(file, extension, CreateReaderParameters());
            if (reader.eval_d().CanRead)
            {
                return reader;
            }
            reader.Dispose();
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Uses the same two flags as the detection parameters plus two eval_i settings.
    /// </summary>
    private static gh_eval_tj CreateReaderParameters()
    {
        var parameters = new gh_eval_tj();
        parameters.eval_l(value: false);
        parameters.eval_j(value: false);
        parameters.eval_i((gh_eval_th)1);
        parameters.eval_i(4096);
        return parameters;
    }

    /// <summary>
    /// Returns the whole text, or null when no readable reader could be created; the using block
    /// accepts the null reader.
    /// </summary>
    public static string eval_a(FileInfo fileInfo)
    {
        string result;
        using (var reader = eval_b(fileInfo))
        {
            result = reader?.ReadToEnd();
        }
        return result;
    }

    /// <summary>
    /// Reads up to 128 bytes as a header for content-based detection. An empty file yields null
    /// with ext null. An open or read error is logged with the masked path and falls back to the
    /// file's own extension.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public gh_eval_tn.eval_s eval_b(FileInfo file, gh_eval_tj parameters, out string ext)
    {
        try
        {
            using var fileStream = file.OpenRead();
            var array = new byte[128];
            if (fileStream.Read(array, 0, 128) == 0)
            {
                ext = null;
                return null;
            }
            return this.eval_a(file, fileStream, array, parameters, out ext);
        }
        catch (Exception ex)
        {
            this.logger.LogWarning(ex, "Error TryDetect1 file '{PathWithMask}', {Messagege}", gh_eval_ani.eval_a(file.FullName), ex.Message);
            ext = file.Extension;
            return null;
        }
    }

    /// <summary>
    /// ext is set from the header before loading, so callers get the detected extension even when
    /// loading fails. A missing filter is logged as a warning, any other failure as an error.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public gh_eval_tn.eval_s eval_a(FileInfo file, Stream stream, byte[] header, gh_eval_tj parameters, out string ext)
    {
        ext = gh_eval_am7.eval_a(file, header);
        var fullName = file.FullName;
        gh_eval_tn.eval_s result;
        try
        {
            result = gh_eval_tg.eval_a(stream, ext, parameters.eval_p(), fullName, parameters.eval_n());
        }
        catch (Exception ex)
        {
            this.logger.Log(ex is IFFilterNotFound ? LogLevel.Warning : LogLevel.Error, ex, "Error LoadAndInitIFilter for file '{PathWithMask}', {Message}", gh_eval_ani.eval_a(fullName), ex.Message);
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Opens the file and delegates to the stream overload with the given extension; open errors
    /// are logged as warnings and return null.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public gh_eval_tn.eval_s eval_a(FileInfo file, gh_eval_tj parameters, string extension)
    {
        try
        {
            using var fileStream = file.OpenRead();
            return this.eval_a(file.FullName, fileStream, parameters, extension);
        }
        catch (Exception ex)
        {
            this.logger.LogWarning(ex, "Error TryDetect1 file '{PathWithMask}', {Message}", gh_eval_ani.eval_a(file.FullName), ex.Message);
            return null;
        }
    }

    public gh_eval_tn.eval_s eval_a(string fileName, Stream stream, gh_eval_tj parameters, string extension)
    {
        try
        {
            return gh_eval_tg.eval_a(stream, extension, parameters.eval_p(), fileName, parameters.eval_n());
        }
        catch (Exception ex)
        {
            this.logger.Log(ex is IFFilterNotFound ? LogLevel.Warning : LogLevel.Error, ex, "Error LoadAndInitIFilter for file '{PathWithMask}', {Message}", gh_eval_ani.eval_a(fileName), ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Records a successful load. The probe filter's COM reference is released first because
    /// callers only need the outcome. A null info creates an entry with eval_a 1 stored under
    /// extension; otherwise eval_a is incremented in place.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal static void eval_a(gh_eval_tn.eval_s filter, gh_eval_amy info, gh_eval_abn<string, gh_eval_amy> extensionCache, string extension)
    {
        Marshal.ReleaseComObject((object)filter);
        if (info == null)
        {
            info = new gh_eval_amy();
            info.eval_a++;
            extensionCache = AddToCache(extensionCache, extension, info);
        }
        else
        {
            info.eval_a++;
        }
    }

    /// <summary>
    /// Records a failed load the same way, using eval_b.
    /// </summary>
    internal static void eval_a(gh_eval_amy selectedExtInfo, gh_eval_abn<string, gh_eval_amy> cachedExtInfo, string extension)
    {
        if (selectedExtInfo == null)
        {
            selectedExtInfo = new gh_eval_amy();
            selectedExtInfo.eval_b++;
            cachedExtInfo = AddToCache(cachedExtInfo, extension, selectedExtInfo);
        }
        else
        {
            selectedExtInfo.eval_b++;
        }
    }
}
