/*
 * Defines an OCR contract and a Tesseract-based implementation that turns an image file or stream
 * into text. Each recognition call builds its own TesseractEngine from the data folder held in
 * TessDataPath, loads the image as a Pix, processes it and returns the page text. No engine is
 * kept between calls. The async methods do their work synchronously and return completed tasks,
 * and the methods without a language argument pass "chi_sim".
 */
using Tesseract;
 
namespace VeltaZa;
/// <summary>
/// OCR启动器
/// </summary>
public interface IOcrEngine<TOptions>
{
    Task InitAsync(TOptions options);

    /// <summary>
    /// 根据文件路径识别文本
    /// </summary>
    /// <param name="imagePath"></param>
    Task<string> RecognizeFileAsync(string imagePath, CancellationToken cancellationToken = default);

    /// <summary>
    /// 从 Stream 识别文本（适用于截图）
    /// </summary>
    /// <param name="imageStream"></param>
    Task<string> RecognizeStreamAsync(Stream imageStream, CancellationToken cancellationToken = default);

    /// <summary>
    /// 从 Stream 识别文本（适用于截图）
    /// </summary>
    /// <param name="imageStream"></param>
    Task<string> RecognizeAsync(Stream imageStream, string language, CancellationToken cancellationToken = default); 
}
/// <summary> TesseractOcr  OCR调用 </summary>
internal class TesseractOcr : ITextRecognizer, IOcrEngine<NamedValue>, IDisposable
{
    public Task InitAsync(NamedValue options) => Task.CompletedTask;

    /// <summary>
    /// Runs the file recognition on the calling thread and wraps its result, so the returned task
    /// is already complete.
    /// </summary>
    public Task<string> RecognizeFileAsync(string imagePath, CancellationToken cancellationToken = default) => Task.FromResult(RecognizeFile(imagePath, "chi_sim", cancellationToken));

    public Task<string> RecognizeStreamAsync(Stream imageStream, CancellationToken cancellationToken = default) => RecognizeAsync(imageStream, "chi_sim", cancellationToken);
 

    /// <summary>
    /// 异步识别图片内容（PNG 字节流）
    /// </summary>
    public Task<string> RecognizeAsync(Stream stream, string language, CancellationToken cancellationToken = default)
    {
        // 注意：TesseractEngine 不支持异步使用，只能同步使用
        using var engine = new TesseractEngine(TessDataPath, language, EngineMode.Default);
        using var reader = new StreamReader(stream);
        // The whole image is copied into a byte array first, because Pix is loaded here from
        // memory rather than from the stream.
        using var img = Pix.LoadFromMemory(ReadAllBytes(stream));
        using var page = engine.Process(img);
        return Task.FromResult(page.GetText());
    }


    /// <summary>
    /// 同步识别图片文件内容
    /// </summary>
    private string RecognizeFile(string imagePath, string language, CancellationToken cancellationToken = default)
    {
        // A new engine per call means each call loads the language data again.
        using var engine = new TesseractEngine(TessDataPath, language, EngineMode.Default);
        using var img = Pix.LoadFromFile(imagePath);
        using var page = engine.Process(img);
        return page.GetText();
    }
       
    public static byte[] ReadAllBytes(Stream stream)
    {
        // 如果已经是 MemoryStream，直接复制其内容
        if (stream is MemoryStream ms)
            return ms.ToArray();

        using var memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        return memoryStream.ToArray();
    }

    public void Dispose()
    { 
    }

    /// <summary>
    /// The path is resolved once, when each instance is constructed.
    /// </summary>
    internal readonly string TessDataPath = ResourcePaths.GetPath("Tesseract");


} 
