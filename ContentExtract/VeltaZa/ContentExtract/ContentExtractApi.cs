/*
 * Reads text from a file at a given path, returning null when the file is missing. The type-aware
 * overload picks an extractor from the type string: default, empty, or the Windows IFilter type
 * (Windows only) use the IFilter extractor, and the OCR type uses the OCR extractor.
 */
using PuppeteerSharp;
using VeltaZa.ContentExtract.IFilter;
using VeltaZa.ContentExtract.Ocr;

namespace VeltaZa.ContentExtract;

public static class ContentExtractApi
{
    public static (string? content, int code) ReadContent(string? type, string path)
    {
        var file = new FileInfo(path);
        if (!file.Exists)
        {
            return (null, ErrorCodes.FileNotExists);
        }

        string? s = null;
        // A type that matches no case leaves the text null but still returns code 0.
        switch (type)
        {
            case ExtractorTypeConst.Default or "":
            case ExtractorTypeConst.WindowsIFilter when OperatingSystem.IsWindows():
                s = IFilterExtractor.GetContentFromGumbo(file);
                break;
            case ExtractorTypeConst.Ocr:
                var ocr = new OcrContentExtractor();
                // Blocks until the asynchronous OCR call finishes, with no cancellation.
                s = ocr.GetContentFromGumboAsync(path, CancellationToken.None).GetAwaiter().GetResult();
                break;
        }

        return (s, 0);
    }

    public static string? ReadContent(string path)
    {
        var file = new FileInfo(path);
        if (!file.Exists)
        {
            return null;
        }

        return IFilterExtractor.GetContentFromGumbo(file);
    }
}
