using Tesseract;

namespace VeltaZa.ContentExtract.Ocr;

/// <summary>
/// 通过 OCR 识别图片文本
/// </summary>
internal class OcrContentExtractor
{
    /// <summary>
    /// OCR 语言
    /// </summary>
    const string Language = "chi_sim";

    /// <summary>
    /// Tesseract 数据目录
    /// </summary>
    static readonly string TessDataPath = Path.Combine(AppContext.BaseDirectory, "App_Data/Resource/", "Tesseract");

    /// <summary>
    /// 识别图片文件中的文本
    /// </summary>
    public Task<string> GetContentFromGumboAsync(string path, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // 注意：TesseractEngine 不支持异步使用，只能同步使用
        using var engine = new TesseractEngine(TessDataPath, Language, EngineMode.Default);
        using var img = Pix.LoadFromFile(path);
        using var page = engine.Process(img);
        return Task.FromResult(page.GetText());
    }
}
