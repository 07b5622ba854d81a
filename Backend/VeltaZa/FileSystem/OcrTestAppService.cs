/*
 * Service that runs OCR on an uploaded file or on a file path, using either the Paddle engine or
 * the Tesseract engine, and returns the recognized text. The Tesseract methods are marked
 * Obsolete.
 */
namespace VeltaZa.FileSystem;

using Microsoft.AspNetCore.Http;
using VeltaZa.FileSystem.FileAnalysis.Operations;
using Module.FileContentExtract.FileUpload.Paddle_OCR;

internal class OcrTestAppService : ApplicationServiceBase
{
    private readonly PaddleOcrEngine _paddleOcrEngine;
    private readonly TesseractOcrEngine _tesseractEngine;

    public OcrTestAppService(IServiceProvider serviceProvider, TesseractOcrEngine tesseractEngine) : base(serviceProvider)
    {
        // The Paddle engine is created here for each service instance, while the Tesseract engine
        // comes from the constructor.
        _paddleOcrEngine = new PaddleOcrEngine();
        _tesseractEngine = tesseractEngine;
    }

    public async Task<string> OcrByPaddleByStream(IFormFile file)
    {
        // A null upload is rejected before any stream is opened.
        if (file ==null)
        {
            throw new ArgumentNullException(nameof(file));
        }
        // The using declaration disposes the stream when the method ends, after the awaited OCR
        // call has finished.
        using var stream = file.OpenReadStream();
        if (stream == null)
        {
            throw new InvalidOperationException("Stream is null");
        }
        return await _paddleOcrEngine.Execute(stream);
    }

    [Obsolete]
    public async Task<string> OcrByTesseractStream(IFormFile file)
    {
        return await _tesseractEngine.Execute(file.OpenReadStream());
    }

    public async Task<string> OcrByPaddleByPath(string path)
    {
        return await _paddleOcrEngine.Execute(path);
    }

    [Obsolete]
    public async Task<string> OcrByTesseractPath(string path)
    {
        return await _tesseractEngine.Execute(path);
    }
}
