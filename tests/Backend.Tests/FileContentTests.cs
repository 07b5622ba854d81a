using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Extensions.Configuration;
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

/// <summary>
/// File preview and download (003 FilePreviewController, api/FilePreview/*): only inside the allowed paths.
/// </summary>
public class FilePreviewTests
{
    private static FileSystemSettingService Settings(params string[] allowed)
    {
        var values = allowed.Select((p, i) => new KeyValuePair<string, string?>($"FileSystem:AllowedPaths:{i}", p));
        return new FileSystemSettingService(new Microsoft.Extensions.Configuration.ConfigurationBuilder().AddInMemoryCollection(values).Build());
    }

    private static FilePreviewController Controller(FileSystemSettingService settings)
    {
        var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
        Microsoft.Extensions.DependencyInjection.LoggingServiceCollectionExtensions.AddLogging(services);
        var provider = Microsoft.Extensions.DependencyInjection.ServiceCollectionContainerBuilderExtensions.BuildServiceProvider(services);
        var cache = new VeltaZa.Backend.FileSystem.Checksum.FileChecksumCacheManager();
        return new FilePreviewController(provider, null, new DefaultFileContentProvider(NullLogger<DefaultFileContentProvider>.Instance),
            settings, cache, new VeltaZa.Backend.FileSystem.Checksum.FileChecksumService(cache));
    }

    private static string Folder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "preview-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void FileByPath_sends_a_file_inside_the_allowed_paths()
    {
        var dir = Folder();
        var path = Path.Combine(dir, "a.txt");
        File.WriteAllText(path, "x");

        var result = Assert.IsType<Microsoft.AspNetCore.Mvc.PhysicalFileResult>(Controller(Settings(dir)).FileByPath(path, null));

        Assert.Equal(path, result.FileName);
        Assert.Equal("text/plain", result.ContentType);
        Assert.Equal("a.txt", result.FileDownloadName);
    }

    [Fact]
    public void FileByPath_and_FileStreamByPath_refuse_a_path_outside_the_allowed_paths()
    {
        var controller = Controller(Settings(Folder()));

        Assert.Equal("非法路径", Assert.IsType<Microsoft.AspNetCore.Mvc.ContentResult>(controller.FileByPath("/etc/passwd", null)).Content);
        Assert.Equal("非法路径", Assert.IsType<Microsoft.AspNetCore.Mvc.ContentResult>(controller.FileStreamByPath("/etc/passwd")).Content);
    }

    [Fact]
    public void Allowed_paths_are_whole_folders_and_parent_steps_do_not_leave_them()
    {
        var dir = Folder();
        var settings = Settings(dir);

        Assert.True(settings.IsValidPath);
        Assert.True(settings.IsValidPathValue(Path.Combine(dir, "sub", "b.docx")));
        Assert.False(settings.IsValidPathValue(dir + "-other/b.docx"));
        Assert.False(settings.IsValidPathValue(Path.Combine(dir, "..", "b.docx")));
        Assert.False(settings.IsValidPathValue(""));
        Assert.True(Settings(Path.GetPathRoot(dir)).IsValidPathValue(Path.Combine(dir, "sub", "b.docx")));
    }

    [Fact]
    public void Content_type_comes_from_the_extension()
    {
        Assert.Equal("application/pdf", FilePreviewController.GetFileContentType("a.pdf"));
        Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.document", FilePreviewController.GetFileContentType("a.docx"));
    }

    [Fact]
    public async Task File_summary_gives_the_sha256_of_the_file()
    {
        var path = Path.Combine(Folder(), "a.txt");
        File.WriteAllText(path, "abc");
        var service = new VeltaZa.Backend.FileSystem.Checksum.FileChecksumService(new VeltaZa.Backend.FileSystem.Checksum.FileChecksumCacheManager());

        var hash = await new GetFileSummaryInfoOperation(service, new VeltaZa.Backend.FileSystem.Contracts.Dtos.FileChecksumRequest(path)).GetDesiredHashAsync();

        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", hash);
    }
}
