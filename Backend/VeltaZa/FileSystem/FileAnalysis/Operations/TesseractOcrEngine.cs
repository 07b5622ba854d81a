using System.IO;
using System.Threading.Tasks;

namespace VeltaZa.FileSystem.FileAnalysis.Operations;

/// <summary>
/// Tesseract OCR on one image (simplified Chinese), through the common Tesseract OCR (046 TesseractOcr).
/// </summary>
internal class TesseractOcrEngine
{
    private readonly TesseractOcr _ocr = new();

    public Task<string> Execute(Stream stream)
    {
        return _ocr.RecognizeStreamAsync(stream);
    }

    public Task<string> Execute(string path)
    {
        return _ocr.RecognizeFileAsync(path);
    }
}
