using OpenCvSharp;
using Sdcb.OpenVINO.PaddleOCR;
using VeltaZa;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The PaddleOCR recognizer (046 PaddleOcrTextRecognizer) and its model loader: the label dictionary loads for real, the engine is the
/// stand-in (no OCR engine ships), and the recognizer answers with its NotSupported message. The OCR test's Tesseract
/// routes (003 OcrTestAppService) read the text printed in an image.
/// </summary>
public class OcrTests
{
    private static string WriteDictionary()
    {
        // LoadDicts reads the model's dictionary (ppocr_keys_v1.txt) from dicts/ beside the program.
        string dicts = Path.Combine(AppContext.BaseDirectory, "dicts");
        Directory.CreateDirectory(dicts);
        string path = Path.Combine(dicts, LocalDictOnlineRecognizationModel.ChineseV4.DictName);
        File.WriteAllLines(path, ["a", "b", "c"]);
        return path;
    }

    [Fact]
    public async Task Loader_builds_the_model_paths_and_reads_the_dictionary()
    {
        WriteDictionary();
        string root = Path.Combine(Path.GetTempPath(), "ocr-" + Guid.NewGuid().ToString("N"));

        var model = await LocalModelLoader.LoadAsync(LocalModelDef.ChineseV4, root);

        var recognition = Assert.IsType<DirectoryRecognizationModel>(model.RecognizationModel);
        Assert.Equal(Path.Combine(root, "PaddleOCR", "chinese-v4", "ch_PP-OCRv4_rec_infer"), recognition.GetDirectoryPath());
        Assert.Equal("#", recognition.GetLabelByIndex(0));
        Assert.Equal("a", recognition.GetLabelByIndex(1));
        Assert.Equal("c", recognition.GetLabelByIndex(3));
        Assert.Equal(" ", recognition.GetLabelByIndex(4));
        Assert.ThrowsAny<Exception>(() => recognition.GetLabelByIndex(5));
    }

    [Fact]
    public async Task Recognizer_says_no_ocr_engine_ships()
    {
        WriteDictionary();
        using var recognizer = new PaddleOcrTextRecognizer();
        using var image = new Mat(8, 8, MatType.CV_8UC3, Scalar.White);
        byte[] png = image.ImEncode(".png");

        // the awaited initialization ends with the model loaded, so recognition can follow at once
        await recognizer.InitAsync(new NamedValue(Path.GetTempPath()));
        var error = await Record.ExceptionAsync(() => recognizer.RecognizeStreamAsync(new MemoryStream(png)));
        var notSupported = Assert.IsType<NotSupportedException>(error);
        Assert.Equal(PaddleOcrAll.NoEngineMessage, notSupported.Message);
    }

    [Fact]
    public async Task Running_program_hands_the_queued_engine_the_resource_folder_and_the_test_controller_releases_it()
    {
        WriteDictionary();
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = VeltaZa.Backend.Application.Startup.ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            var engine = Assert.IsType<VeltaZa.Backend.OCR.QueuedPaddleOcrEngine>(
                Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<IPaddleOcrEngine>(host.Services));
            using var image = new Mat(8, 8, MatType.CV_8UC3, Scalar.White);
            byte[] png = image.ImEncode(".png");

            // once the startup has handed it the resource folder, the queued engine recognizes through PaddleOCR (the stand-in)
            Exception? error = null;
            for (int i = 0; i < 240; i++)
            {
                error = await Record.ExceptionAsync(() => engine.RecognizeAsync(new MemoryStream(png)));
                if (error is NotSupportedException) break;
                await Task.Delay(250);
            }
            Assert.Equal(PaddleOcrAll.NoEngineMessage, Assert.IsType<NotSupportedException>(error).Message);

            using var content = new StringContent("{}", System.Text.Encoding.UTF8, "application/json");
            using var response = await client.PostAsync("api/test/DisposeQueuedPaddleOcrEngine", content);
            Assert.Equal("OK", await response.Content.ReadAsStringAsync());
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task Running_program_reads_the_line_printed_in_a_png_by_Tesseract_by_path_and_upload()
    {
        // a line printed by text2image (tesseract-ocr) in DejaVu Sans, saved as PNG
        string folder = Directory.CreateTempSubdirectory("ocr-tesseract-").FullName;
        File.WriteAllText(Path.Combine(folder, "line.txt"), "Invoice 2026 total 4821\n");
        using (var text2image = System.Diagnostics.Process.Start("text2image", [$"--text={folder}/line.txt", $"--outputbase={folder}/line",
                   "--font=DejaVu Sans", "--fonts_dir=/usr/share/fonts", "--xsize=1600", "--ysize=400"]))
            text2image.WaitForExit();
        using var image = Cv2.ImRead(Path.Combine(folder, "line.tif"));
        byte[] png = image.ImEncode(".png");
        File.WriteAllBytes(Path.Combine(folder, "line.png"), png);

        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = VeltaZa.Backend.Application.Startup.ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/api/app/ocr-test/") };
            await Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions
                .GetRequiredService<VeltaZa.Backend.Application.Startup.HostInitializationTracker>(host.Services).BootTask.WaitAsync(TimeSpan.FromSeconds(30));
            async Task<string> ByPath(string name) =>
                await (await client.PostAsync("ocr-by-tesseract-path?path=" + Uri.EscapeDataString(Path.Combine(folder, name)), null)).Content.ReadAsStringAsync();
            async Task<string> ByUpload(byte[] bytes) =>
                await (await client.PostAsync("ocr-by-tesseract-stream", new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", "line.png" } })).Content.ReadAsStringAsync();

            Assert.Equal("Invoice 2026 total 4821", (await ByPath("line.png")).Trim());
            Assert.Equal("Invoice 2026 total 4821", (await ByUpload(png)).Trim());
            Assert.Contains($"Failed to load image '{Path.Combine(folder, "missing.png")}'.", await ByPath("missing.png"));
            Assert.Contains("Failed to load image from memory.", await ByUpload([]));
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder, true);
        }
    }
}
