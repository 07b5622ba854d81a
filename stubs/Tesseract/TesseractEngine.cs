// Stand-in for Tesseract.TesseractEngine (Tesseract package, not served). It hands the recognition on to Debian's
// tesseract program (package tesseract-ocr): Process runs `tesseract IMAGE stdout -l LANGUAGE --tessdata-dir DATAPATH
// --oem MODE` and the page answers the text it printed. As the real engine does, it fails with a TesseractException
// when the language data (LANGUAGE.traineddata, each of "a+b") is not in the data folder, and so does Process when the
// program cannot read the image.
using System.Diagnostics;
using System.Text;

namespace Tesseract;

public sealed class TesseractEngine : IDisposable
{
    private readonly string datapath;
    private readonly string language;
    private readonly EngineMode engineMode;

    public TesseractEngine(string datapath, string language, EngineMode engineMode)
    {
        foreach (var name in language.Split('+'))
        {
            if (!File.Exists(Path.Combine(datapath, name + ".traineddata")))
                throw new TesseractException("Failed to initialise tesseract engine: no language data '" + name
                                             + ".traineddata' in '" + datapath + "'.");
        }
        this.datapath = datapath;
        this.language = language;
        this.engineMode = engineMode;
    }

    public Page Process(Pix image)
    {
        var startInfo = new ProcessStartInfo("tesseract")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
        };
        // page_separator: no form feed after the page, as the engine's text has none
        foreach (var arg in new[] { image.Path, "stdout", "-l", language, "--tessdata-dir", datapath,
                                    "--oem", ((int)engineMode).ToString(), "-c", "page_separator=" })
            startInfo.ArgumentList.Add(arg);

        using var process = System.Diagnostics.Process.Start(startInfo)!;
        var error = process.StandardError.ReadToEndAsync();
        var text = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
            throw new TesseractException("Failed to recognise image '" + image.Path + "': " + error.Result.Trim());
        return new Page(text);
    }

    public void Dispose()
    {
    }
}
