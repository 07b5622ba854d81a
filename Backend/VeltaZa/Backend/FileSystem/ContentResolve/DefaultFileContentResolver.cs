/*
 * Resolves a file's text content, mostly by delegating to the instance field alv and to static
 * extractor helpers. The support checks ask alv, and the FileInfo overload actually tries a full
 * resolution. Static helpers supply the pieces an extraction needs: hidden-process settings,
 * size-based timeouts, length-capped extraction by full path, and a temp directory that is created
 * once and cached in amc.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Search;
using VeltaZa.ContentExtract;

namespace VeltaZa.Backend.FileSystem.ContentResolve;

internal partial class DefaultFileContentResolver : FileContentResolverBase, IFileContentResolve {
    public string? ResolveText(FileInfo file, string? mimeType = null) {
        // Yields null when alv is unset instead of throwing.
        return alv?.ResolveText(file, mimeType);
    }

    public bool IsSupports(string? filePath) {
        // Null or empty paths and an unset alv both report unsupported.
        if (!string.IsNullOrEmpty(filePath)) {
            if (alv is not null) {
                return alv.IsSupports(filePath);
            }
        }
        return false;
    }

    public bool IsSupports(FileInfo file) {
        // Off Windows, every file reports unsupported before any resolution is tried.
        if (!PlatformHelper.IsWindows()) {
            return false;
        }

        if (string.IsNullOrEmpty(file.Extension)) {
            return false;
        }

        Assertion.Assert(alv != null);
        // Support means text actually came back, so this reads the file, and any exception counts
        // as unsupported.
        try {
            return alv!.ResolveText(file, null) != null;
        }
        catch (Exception) {
            return false;
        }
    }

    private static bool IsBlank([NotNullWhen(false)] string? value) {
        return string.IsNullOrWhiteSpace(value);
    }

    private static void HideProcessWindow(ProcessStartInfo startInfo) {
        // Redirecting both streams lets the caller read the process output, and together with
        // CreateNoWindow no console appears.
        startInfo.RedirectStandardError = true;
        startInfo.RedirectStandardOutput = true;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.CreateNoWindow = true;
    }

    private static TimeSpan GetTimeoutByLength(long length) {
        int milliseconds;
        // Strict comparisons: a 12 MB file passes the 10 MB test and gets 3000 ms, while exactly
        // 20 MB also gets 3000 ms.
        if (length > ByteSizeHelper.FromMegabytes(20d)) {
            milliseconds = 4000;
        }
        else if (length > ByteSizeHelper.FromMegabytes(10d)) {
            milliseconds = 3000;
        }
        else if (length > ByteSizeHelper.FromMegabytes(5d)) {
            milliseconds = 2000;
        }
        else {
            milliseconds = 1000;
        }

        return TimeSpan.FromMilliseconds(milliseconds);
    }

    private static string ExtractPlainText(IFileContentSource source, int maxLength = 200000) {
        // maxLength caps the extracted text, 200000 by default.
        return PlainTextExtractor.Extract(source.GetFullPath(), maxLength);
    }

    private static string ExtractDocumentText(IFileContentSource source, int maxLength = 200000) {
        return DocumentTextExtractor.Extract(source.GetFullPath(), maxLength);
    }

    private static string ExtractPdfText(IFileContentSource source, int maxLength = 200000) {
        return PdfTextExtractor.Extract(source.GetFullPath(), maxLength);
    }

    private static string GetTempFilePath(string fileName) {
        // The directory is created on first use only; later calls reuse amc without checking that
        // it still exists.
        if (amc == null) {
            var directory = Path.Combine(Path.GetTempPath(), "DrasaTecTemp");
            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }
            amc = directory;
        }

        return Path.Combine(amc, fileName);
    }

    private static Task<TextReader?> ResolveByWindowsIFilterAsync(FileContentResolveRequest request) {
        return ResolveByWindowsIFilterAsync(request.Source);
    }

    private static Task<TextReader?> ResolveByWindowsIFilterAsync(IFileContentSource source) {
        // The source object must be a FileInfo, or the cast throws InvalidCastException.
        return WindowsIFilterGetTextReader((FileInfo)source.GetSourceObject());
    }

    private static TextReader? GetTextReader(FileInfo file, string? mimeType) {
        return DefaultFileFilterHelper.GetTextReader(file.FullName, mimeType);
    }
}
