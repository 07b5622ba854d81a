/*
 * Shared strings for the host's argument names without dashes, a test-success marker and the
 * extractor type names; OCR is flagged unsupported.
 */
namespace VeltaZa.ContentExtract;

internal class ExtractorConst
{
    public const string TestOk = "TestOK";
    public const string ArgumentType = "type";
    public const string ArgumentPath = "path";

    public const string ArgumentTest = "test";
    public const bool OcrSupported = false;
}

internal class ExtractorTypeConst
{
    public const string Empty = "";
    public const string Default = "default";
    public const string WindowsIFilter = "ifilter";
    public const string Ocr = "ocr";
}
