using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Extensions.Logging.Abstractions;
using VeltaZa.Backend.FileSystem;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// File content (003 DefaultFileContentProvider): a file's text through the ContentExtract launcher and through the
/// provider's own readers per file type.
/// </summary>
public class FileContentTests
{
    private sealed class LocalFile(string path, FileType type) : IFileInfo
    {
        public FileType FileType => type;
        public string GetFullName() => path;
        public FileSystemInfo GetPhysicalFileInfo() => new FileInfo(path);
    }

    private static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "content-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    internal static string WriteDocx(string dir, string text)
    {
        var path = Path.Combine(dir, "note.docx");
        using var document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document);
        var main = document.AddMainDocumentPart();
        main.Document = new Document(new Body(new Paragraph(new Run(new Text(text)))));
        main.Document.Save();
        return path;
    }

    private static DefaultFileContentProvider Provider() => new(NullLogger<DefaultFileContentProvider>.Instance);

    [Fact]
    public async Task Launcher_returns_the_text_of_a_docx()
    {
        var path = WriteDocx(TempDir(), "launcher docx text");

        using var reader = await DefaultFileContentProvider.ExtractAsync(path, default);

        Assert.NotNull(reader);
        Assert.Contains("launcher docx text", await reader.ReadToEndAsync());
    }

    [Fact]
    public async Task Launcher_gives_no_reader_for_a_missing_file()
    {
        var reader = await DefaultFileContentProvider.ExtractAsync(Path.Combine(TempDir(), "missing.docx"), default);

        Assert.Null(reader);
    }

    [Fact]
    public async Task ReadTextAsync_reads_a_txt_file_line_by_line()
    {
        var path = Path.Combine(TempDir(), "a.txt");
        await File.WriteAllLinesAsync(path, new[] { "first", "second" });

        var text = await Provider().ReadTextAsync(new FileContentRequately(new LocalFile(path, FileType.Txt)));

        Assert.Equal("first\r\nsecond", text);
    }

    [Fact]
    public async Task ReadTextAsync_reads_a_docx_file()
    {
        var path = WriteDocx(TempDir(), "docx body text");

        var text = await Provider().ReadTextAsync(new FileContentRequately(new LocalFile(path, FileType.Docx)));

        Assert.Contains("docx body text", text);
    }

    [Fact]
    public async Task ReadTextAsync_reads_an_rtf_file_through_its_html()
    {
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); // as the program's boot does
        var path = Path.Combine(TempDir(), "a.rtf");
        await File.WriteAllTextAsync(path, @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0 rich text body\par}");

        var text = await Provider().ReadTextAsync(new FileContentRequately(new LocalFile(path, FileType.Rtf)));

        Assert.Contains("rich text body", text);
    }

    [Fact]
    public async Task ExtractAsync_reads_text_with_its_byte_order_mark()
    {
        var path = Path.Combine(TempDir(), "utf16.txt");
        await File.WriteAllTextAsync(path, "unicode text", System.Text.Encoding.Unicode);

        Assert.Equal("unicode text", await DefaultFileContentProvider.ExtractAsync(path));
    }
}
