/*
 * Runs an extraction host executable placed beside the application and returns the text it writes
 * to standard output for a given file. The static constructor resolves the executable path once
 * and records whether it exists. CheckAsync launches the host through StartExtractHostAsync, reads
 * all of its output and sets IsValid, returning any exception instead of throwing it.
 */
using System.Diagnostics;
using System.Text;

namespace VeltaZa.ContentExtract;

class ContentExtractHostUtility
{
    private const bool IsTest = false;
    private static readonly string ContentExtractHostFileName;
    private static readonly bool HasExtractHostValue;
    /// <summary>
    /// Null until CheckAsync first finishes; afterwards it reflects only the most recent check.
    /// </summary>
    public static bool? IsValid { get; private set; } = null;
    public const string NoData = "--NODATA---";
    
    private const bool UseProcess = false;

    static ContentExtractHostUtility()
    {
        ContentExtractHostFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drasatec.ContentExtract.Host.exe");
        HasExtractHostValue = File.Exists(ContentExtractHostFileName);
    }

    public static bool HasExtractHost()
    {
        return HasExtractHostValue;
    }

    public static async Task<(string? content, Exception? exception)> CheckAsync(string file, ExtractorType type)
    {
        try
        {
            using var reader = await StartExtractHostAsync(file, type);
            string? content = null;
            if (reader != null)
            {
                content = await reader.ReadToEndAsync();
            }

            // Empty output counts as invalid, the same as when no reader came back.
            IsValid = !string.IsNullOrEmpty(content);
            return (content, null);
        }
        catch (Exception e)
        {
            IsValid = false;
            return (null, e);
        }
    }

    public static async Task<TextReader?> StartExtractHostAsync(string file, ExtractorType type, bool isTest = false)
    {
        var startInfo = new ProcessStartInfo(ContentExtractHostFileName);
        startInfo.ArgumentList.Add("--type");
        var argumentList = startInfo.ArgumentList;
        // WindowsIFilter maps to "ifilter", the same text as ExtractorTypeConst.WindowsIFilter;
        // any other value throws before the process is started.
        string typeStr = type switch
        {
            ExtractorType.Default => ExtractorTypeConst.Default,
            ExtractorType.WindowsIFilter => "ifilter",
            ExtractorType.Ocr => ExtractorTypeConst.Ocr,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
        argumentList.Add(typeStr);
        startInfo.ArgumentList.Add("--path");
        startInfo.ArgumentList.Add(file);
        if (isTest)
        {
            startInfo.ArgumentList.Add("--test");
        }

        TextReader? textReader;
        var coding = Encoding.UTF8;
        startInfo.RedirectStandardOutput = true;
        var process = new Process();
        process.StartInfo = startInfo;
        process.Start();

        // A host that writes nothing yields null rather than an empty reader.
        if (process.StandardOutput.EndOfStream)
        {
            process.Dispose();
            return null;
        }

        // The whole output is buffered into a string so the process can be disposed before the
        // caller reads it.
        string re = await process.StandardOutput.ReadToEndAsync();
        textReader = new StringReader(re);
        process.Dispose();

        return textReader;
    }
}
