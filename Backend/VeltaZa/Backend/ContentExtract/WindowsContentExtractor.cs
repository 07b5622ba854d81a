/*
 * Extracts a PDF's text by trying up to four sources in a fixed order: an external converter
 * writing to a temp file (only when enabled), ExtractPdfText, PdfTextReader and, if available,
 * PdfFallbackReader. The first non-blank result is normalized or post-processed and returned. Each
 * failure replaces lastError, and null is returned once every source has failed or produced blank
 * text.
 */
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.ContentExtract;

internal partial class WindowsContentExtractor
{
    private async Task<string?> ExtractPdfAsync(PdfSource file, TextExtractOptions options)
    {
        var filePath = file.GetFullPath();
        Exception? lastError = null;

        // 外部转换工具
        if (_useExternalConverter)
        {
            try
            {
                // The fresh GUID keeps two extractions of the same file from sharing a temp path.
                var tempPath = GetTempFilePath($"pdf-extract-{file.GetId()}-{Guid.NewGuid():N}.txt");
                try
                {
                    var result = await ConvertToTextFileAsync(file, tempPath);
                    // A null result or non-zero exit code skips the read and falls through to the
                    // in-process readers.
                    if (result != null && result.GetExitCode() == 0)
                    {
                        var text = await File.ReadAllTextAsync(tempPath);
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            var normalized = await NormalizeAsync(options, text);
                            if (normalized?.Length > 0 && !string.IsNullOrWhiteSpace(normalized))
                                return normalized;
                        }
                    }
                }
                finally
                {
                    // Deletes the temp file whether the conversion returned text, produced nothing
                    // or threw.
                    File.Delete(tempPath);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Report(ex);
                lastError = ex;
            }
        }

        try
        {
            var text = ExtractPdfText(file, 200000);
            if (!IsBlank(text))
                return await PostProcessAsync(text, options);
        }
        catch (Exception ex)
        {
            lastError = ex;
        }

        try
        {
            var text = PdfTextReader.ReadText(filePath);
            if (!IsBlank(text))
                return await PostProcessAsync(text, options);
        }
        catch (Exception ex)
        {
            lastError = ex;
        }

        // lastError can be null here when the earlier attempts produced only blank text.
        if (!FallbackAvailable)
        {
            _logger.LogWarning(lastError, "Failed read pdf '{Path}' {Message}", filePath, lastError?.Message);
            return null;
        }

        try
        {
            var text = PdfFallbackReader.ReadText(filePath);
            if (!IsBlank(text))
                return await PostProcessAsync(text, options);
            // A blank fallback result returns null without logging.
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed read pdf '{Path}' {Message}", filePath, ex.Message);
            return null;
        }
    }
}
