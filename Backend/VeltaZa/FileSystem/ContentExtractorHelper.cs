using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.ContentExtract;

namespace VeltaZa.FileSystem;

/// <summary>
/// 文件内容提取 原生Pdfium实现的OCR
/// </summary>
internal partial class ContentExtractorHelper : FileReaderBase, IFileReader
{
    private static async ValueTask<Encoding> DetectFileEncodingAsync(FileStream stream)
    {
        var detected = await EncodingDetector.DetectAsync(stream).ConfigureAwait(false);
        var fallback = EncodingDetector.GetDefaultEncoding();
        if (detected == null || Equals(detected, Encoding.ASCII))
        {
            return fallback;
        }
        return detected;
    }

    private static async Task<TextReader> OpenContentReaderAsync(FileInfo file)
    {
        if (ContentExtractHostUtility.IsValid != true)
        {
            return FileTextReader.Create(file);
        }
        var extractTask = ExtractByHostAsync(file.FullName, ExtractorType.Native);
        if (await TaskTimeoutHelper.IsTimedOutAsync(extractTask, ContentExtractTimeout))
        {
            throw new TimeoutException("ContentExtractTimeout-> ByHost for file '" + file.FullName + "'");
        }
        return extractTask.Result;
    }

    private async Task<string?> ReadPdfTextAsync(PdfReadContext context)
    {
        var file = context.File;
        var path = file.GetPath();
        var text = await ReadRawTextAsync(context, file);
        if (!string.IsNullOrEmpty(text))
        {
            if (!context.Options.UseOcr || !NeedsOcr(file, text))
            {
                return text;
            }
        }
        if (!context.Options.UseOcr || !IsOcrAvailable)
        {
            return null;
        }
        context.BeginOcr();
        try
        {
            var ocrText = await PdfOcr.RecognizeAsync(file.GetPath(), _ocrEngine, context.GetCancellationToken());
            return await PostProcessTextAsync(ocrText, context);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Error read pdf '{Path}' by PDFium OCR, {Message}", path, ex.Message);
            return ReadFallbackText(file, 200000);
        }
    }

    private async Task<ReadResult> ReadWithArgumentAsync(BookFile file, string argument)
    {
        return await LoadDocumentAsync(_documentLoader, _loadOptions, new[] { file.GetPath(), argument }, file.GetFileInfo().Length);
    }
}
