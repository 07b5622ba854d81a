using System.Diagnostics;
using System.Text;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 默认文件内容提供者：日志与构造（启动时初始化并自检 ContentExtract 宿主，见 003/src/gh_eval_avz.cs）；PDF 文本由 App_Data/Resource/xpdf 下的 pdftotext 读取（存在时）
/// </summary>
internal partial class DefaultFileContentProvider
{
	private static readonly TimeSpan ame = TimeSpan.FromSeconds(60L);

	private readonly ILogger alm;

	private readonly IHostEnvironment aln;

	private readonly string alt;

	private readonly string als;

	private readonly bool alu;

	public DefaultFileContentProvider(ILogger<DefaultFileContentProvider> logger, IHostEnvironment hostEnvironment = null)
	{
		alm = logger;
		aln = hostEnvironment;

		alt = Path.Combine(AppContext.BaseDirectory, @"App_Data/Resource/xpdf");

		als = Path.Combine(alt, OperatingSystem.IsWindows() ? "pdftotext.exe" : "pdftotext");

		alu = File.Exists(als);
	}

	/// <summary>The text pdftotext writes for a PDF (UTF-8, to standard output); its error message when it fails.</summary>
	private string ExtractByPdfToText(FileInfo fileInfo)
	{
		var startInfo = new ProcessStartInfo(als)
		{
			WorkingDirectory = alt,
			UseShellExecute = false,
			CreateNoWindow = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			StandardOutputEncoding = Encoding.UTF8
		};
		startInfo.ArgumentList.Add("-enc");
		startInfo.ArgumentList.Add("UTF-8");
		startInfo.ArgumentList.Add(fileInfo.FullName);
		startInfo.ArgumentList.Add("-");

		using var process = Process.Start(startInfo)!;
		var error = process.StandardError.ReadToEndAsync();
		var text = process.StandardOutput.ReadToEnd();
		if (!process.WaitForExit(ame))
		{
			process.Kill(true);
			throw new TimeoutException("pdftotext did not finish in " + ame);
		}

		if (process.ExitCode != 0)
		{
			throw new InvalidOperationException(error.Result.Trim());
		}

		return text;
	}

	public Task InitAsync(IServiceScopeContext context) => InitializeContentExtractHostAsync();

	private Task<bool> SelfTestAsync() => SelfTestContentExtractHostAsync();

	private static bool IsBlank(string text) => string.IsNullOrWhiteSpace(text);

	/// <summary>The text filter: a text longer than the default text length limit (TextFilter.TruncateGreaterThan, 500000) is cut there.</summary>
	private Task<string> TruncateTextAsync(string text, FileIndexingProperties context)
	{
		const int truncateGreaterThan = 500000;
		return Task.FromResult(text.Length > truncateGreaterThan ? text.Substring(0, truncateGreaterThan) : text);
	}
}
