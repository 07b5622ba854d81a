using System.Net;
using System.Text;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The content provider (003 DefaultFileContentProvider) reads PDF (pdftotext, then PdfSharpCore, then 046's Spire reader),
/// HTML (Spire's HTML load) and Markdown (as text): through the running program, a folder with such a file added as a
/// source is indexed with the file's text, the search finds it by a word of it and file-text-by-path answers it.
/// </summary>
public class DocumentTextTests : IClassFixture<DocumentTextTests.RunningProgram>
{
    private readonly RunningProgram _program;

    public DocumentTextTests(RunningProgram program)
    {
        _program = program;
    }

    [Fact]
    public async Task A_pdf_is_found_by_a_word_of_its_text_and_its_text_is_served()
    {
        var path = await _program.AddSourceWith("report.pdf", Pdf("the quokkapdf budget report"));
        Assert.Equal(path, await _program.SearchOne("quokkapdf"));
        Assert.Equal("the quokkapdf budget report", await _program.Text(path));
    }

    [Fact]
    public void Without_pdftotext_the_pdf_readers_after_it_read_the_text_too()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory("doctext-").FullName, "report.pdf");
        File.WriteAllBytes(path, Pdf("the quokkapdf budget report"));
        Assert.Equal("the quokkapdf budget report", PdfTextExtractor.ExtractText(path, 0).Trim());
        Assert.Equal("the quokkapdf budget report", DocumentTextExtractor.ReadPdfText(path).Trim());
    }

    [Fact]
    public async Task An_html_page_is_found_by_a_word_of_its_text_and_its_text_is_served()
    {
        var html = "<html><head><style>p { color: red }</style></head><body><h1>Plans</h1><p>the pangolinhtml &amp; friends</p>" +
                   "<script>var hidden = 1;</script></body></html>";
        var path = await _program.AddSourceWith("page.html", Encoding.UTF8.GetBytes(html));
        Assert.Equal(path, await _program.SearchOne("pangolinhtml"));
        Assert.Equal("Plans\r\nthe pangolinhtml & friends", await _program.Text(path));
    }

    [Fact]
    public async Task A_markdown_file_is_found_by_a_word_of_its_text_and_its_text_is_served()
    {
        var path = await _program.AddSourceWith("notes.md", Encoding.UTF8.GetBytes("# Notes\n\nthe axolotlmd plan\n"));
        Assert.Equal(path, await _program.SearchOne("axolotlmd"));
        Assert.Equal("# Notes\r\nthe axolotlmd plan", await _program.Text(path));
    }

    [Fact]
    public async Task A_broken_pdf_answers_the_readers_error_and_the_program_goes_on()
    {
        var folder = Directory.CreateTempSubdirectory("doctext-").FullName;
        var path = Path.Combine(folder, "broken.pdf");
        File.WriteAllText(path, "%PDF-1.4\nnot a pdf\n");

        using var response = await _program.Client.GetAsync("api/app/file-text/file-text-by-path?path=" + Uri.EscapeDataString(path));
        var body = await response.Content.ReadAsStringAsync();
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains("xref", JsonDocument.Parse(body).RootElement.GetProperty("error").GetProperty("message").GetString());
        Assert.Equal("Healthy", await _program.Client.GetStringAsync("healthz"));
    }

    [Fact]
    public async Task The_paddle_OCR_route_loads_the_shipped_dictionary_and_reaches_the_engine_stand_in()
    {
        using var image = new OpenCvSharp.Mat(8, 8, OpenCvSharp.MatType.CV_8UC3, OpenCvSharp.Scalar.White);
        var png = Path.Combine(Directory.CreateTempSubdirectory("doctext-").FullName, "scan.png");
        File.WriteAllBytes(png, image.ImEncode(".png"));

        using var response = await _program.Client.PostAsync("api/app/ocr-test/ocr-by-paddle-by-path?path=" + Uri.EscapeDataString(png), null);
        var body = await response.Content.ReadAsStringAsync();
        Assert.Equal(Sdcb.OpenVINO.PaddleOCR.PaddleOcrAll.NoEngineMessage,
            JsonDocument.Parse(body).RootElement.GetProperty("error").GetProperty("message").GetString());
    }

    /// <summary>A one-page PDF showing the text in Helvetica.</summary>
    private static byte[] Pdf(string text)
    {
        var content = "BT /F1 12 Tf 20 100 Td (" + text + ") Tj ET";
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 144] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>The back end started once for the class, on a fresh profile.</summary>
    public sealed class RunningProgram : IAsyncLifetime
    {
        private IHost _host;

        public HttpClient Client { get; private set; }

        public async Task InitializeAsync()
        {
            var port = StartupTests.FreePort();
            _host = ProgramRunner.CreateHostBuilder([$"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}"]).Build();
            await _host.StartAsync();
            Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await _host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));
        }

        public async Task DisposeAsync()
        {
            Client.Dispose();
            await _host.StopAsync();
            _host.Dispose();
        }

        /// <summary>Adds a new folder holding the file as a search source; answers the file's path.</summary>
        public async Task<string> AddSourceWith(string name, byte[] content)
        {
            var folder = Directory.CreateTempSubdirectory("doctext-").FullName;
            var path = Path.Combine(folder, name);
            await File.WriteAllBytesAsync(path, content);
            var status = HttpStatusCode.NotFound;
            var body = "";
            for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
            {
                if (i > 0) await Task.Delay(500); // the database may still be starting
                using var response = await Client.PostAsync("api/search-sources/add", Json(new { path = folder }));
                (status, body) = (response.StatusCode, await response.Content.ReadAsStringAsync());
            }
            Assert.True(status == HttpStatusCode.OK, body);
            return path;
        }

        /// <summary>The path of the one file the search finds for a word, once the setup has indexed it.</summary>
        public async Task<string> SearchOne(string word)
        {
            var query = new { queryTextGroup = new { items = new[] { new { text = word } } }, pagination = new { skipCount = 0, takeCount = 20 } };
            for (var i = 0; ; i++)
            {
                using var response = await Client.PostAsync("api/app/search/search", Json(query));
                var items = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("items");
                if (items.GetArrayLength() > 0 || i == 100)
                    return Assert.Single(items.EnumerateArray()).GetProperty("path").GetString();
                await Task.Delay(200);
            }
        }

        public Task<string> Text(string path) =>
            Client.GetStringAsync("api/app/file-text/file-text-by-path?path=" + Uri.EscapeDataString(path));

        private static StringContent Json(object value) => new(JsonSerializer.Serialize(value), Encoding.UTF8, "application/json");
    }
}
