/*
 * Names three extractor kinds; Default is first, with underlying value zero.
 */
namespace VeltaZa.ContentExtract
{
    internal enum ExtractorType
    {
        Default,
        WindowsIFilter,
        Ocr
    }
}
