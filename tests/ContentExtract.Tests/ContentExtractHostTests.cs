using VeltaZa.ContentExtract;
using Xunit;

namespace ContentExtract.Tests;

/// <summary>The ContentExtract host program, started as its launcher starts it.</summary>
public class ContentExtractHostTests : IDisposable
{
    private readonly TestDocuments documents = new();

    public void Dispose() => documents.Dispose();

    [Fact]
    public async Task Test_option_answers_TestOK()
    {
        var (exitCode, stdout, _) = await HostProcess.RunAsync(null, "--test", "X");

        Assert.Equal(0, exitCode);
        Assert.Equal(ExtractorConst.TestOk, stdout.Trim());
    }

    [Fact]
    public async Task Default_type_prints_the_text_of_a_txt_docx_xlsx_and_pdf()
    {
        var files = new[]
        {
            (documents.Txt("plain text 纯文本"), new[] { "plain text 纯文本" }),
            (documents.Docx("hello from word"), new[] { "hello from word" }),
            (documents.Xlsx("cell text", 42), new[] { "cell text", "42" }),
            (documents.Pdf("hello from pdf"), new[] { "hello from pdf" }),
        };

        foreach (var (path, expected) in files)
        {
            var (exitCode, stdout, stderr) = await HostProcess.RunAsync(null, "--type", ExtractorTypeConst.Default, "--path", path);

            Assert.True(exitCode == 0, $"{path}: exit {exitCode} {stderr}");
            foreach (var text in expected)
                Assert.Contains(text, stdout);
        }
    }

    [Fact]
    public async Task Launcher_returns_the_text_of_a_file()
    {
        var path = documents.Docx("text through the launcher");

        var (content, exception) = await ContentExtractHostUtility.CheckAsync(path, ExtractorType.Default);

        Assert.Null(exception);
        Assert.Contains("text through the launcher", content);
        Assert.True(ContentExtractHostUtility.IsValid);
    }

    [Fact]
    public async Task IFilter_type_reads_only_on_Windows()
    {
        var path = documents.Txt("read by ifilter");

        var (exitCode, stdout, _) = await HostProcess.RunAsync(null, "--type", ExtractorTypeConst.WindowsIFilter, "--path", path);

        Assert.Equal(0, exitCode);
        if (OperatingSystem.IsWindows())
            Assert.Contains("read by ifilter", stdout);
        else
            Assert.Equal("", stdout);
    }

    [Fact]
    public async Task Ocr_type_prints_the_line_printed_in_a_png()
    {
        var path = documents.Png("Invoice 2026 total 4821");

        var (exitCode, stdout, stderr) = await HostProcess.RunAsync(null, "--type", ExtractorTypeConst.Ocr, "--path", path);

        Assert.True(exitCode == 0, stderr);
        Assert.Equal("Invoice 2026 total 4821", stdout.Trim());
    }

    [Fact]
    public async Task Missing_file_exits_with_FileNotExists()
    {
        var path = Path.Combine(documents.Directory, "missing.txt");

        var (exitCode, stdout, _) = await HostProcess.RunAsync(null, "--type", ExtractorTypeConst.Default, "--path", path);

        // the process exit code is the low byte on Unix
        Assert.Equal(OperatingSystem.IsWindows() ? ErrorCodes.FileNotExists : ErrorCodes.FileNotExists & 0xFF, exitCode);
        Assert.Equal("", stdout);
        Assert.Equal((null, ErrorCodes.FileNotExists), ContentExtractApi.ReadContent(ExtractorTypeConst.Default, path));
    }

    [Fact]
    public async Task Path_on_standard_input_is_answered_with_its_text()
    {
        var path = documents.Pdf("pdf read from standard input");

        var (_, stdout, _) = await HostProcess.RunAsync(path);

        Assert.Contains("pdf read from standard input", stdout);
    }

    [Fact]
    public async Task Path_on_standard_input_without_text_is_answered_NODATA()
    {
        var path = Path.Combine(documents.Directory, "unknown.bin");
        File.WriteAllBytes(path, [1, 2, 3]);

        var (_, stdout, _) = await HostProcess.RunAsync(path);

        Assert.Equal("--NODATA---", stdout);
    }
}
