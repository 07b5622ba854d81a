/*
 * Turns a stored file into plain text for DefaultFileContentProvider. ReadTextAsync picks a reader
 * from the file's FileType. Each reader resolves the physical FileInfo and tries one extractor,
 * logging through alm and falling back to a second extractor when the first throws, while text
 * files are read line by line. A separate path opens a raw stream, checks for a byte-order mark
 * and returns a reader with the matching encoding. Helpers classify access and locked-file
 * exceptions and judge whether extracted text looks too short for a large file.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Text;
using RtfPipe;
using VeltaZa.ContentExtract;

namespace VeltaZa.Backend.FileSystem;

internal partial class DefaultFileContentProvider
{
	private static string ExtractPlainText(string path) => PlainTextExtractor.Extract(path);

	/// <summary>
	/// True for IO and permission failures, and IOException subtypes such as FileNotFoundException
	/// also match.
	/// </summary>
	private static bool IsFileAccessException(Exception ex)
	{
		return ex is IOException or UnauthorizedAccessException;
	}

	/// <summary>
	/// A locked file is recognised only by its message text: both the fixed prefix and the suffix
	/// must match, so an IOException with any other wording returns false.
	/// </summary>
	private static bool IsFileLocked(Exception ex)
	{
		const string fileBlockedMessagePrefix = "The process cannot access the file";
		const string fileAlreadyBlockedMessageSuffix = "because it is being used by another process.";

		return ex is IOException
			&& ex.Message.StartsWith(fileBlockedMessagePrefix)
			&& ex.Message.EndsWith(fileAlreadyBlockedMessageSuffix);
	}

	/// <summary>
	/// The explicit cast throws InvalidCastException when the physical info is some other type, and
	/// every Read*Content method relies on it.
	/// </summary>
	private static FileInfo GetPhysicalFile(IFileInfo fileInfo)
	{
		return (FileInfo) fileInfo.GetPhysicalFileInfo();
	}

	internal static string ReadTxtContent(FileContentRequately fileContentRequately)
	{
		return ReadLinesContent(fileContentRequately.FileStore.GetFullName());
	}

	/// <summary>
	/// Lines are joined with CRLF and nothing follows the last line, so a two-line file gives
	/// "a\r\nb".
	/// </summary>
	internal static string ReadLinesContent(string path)
	{
		return string.Join("\r\n", TextLineReader.ReadLines(path));
	}

	/// <summary>
	/// Disposing the reader also disposes the FileStream opened in ExtractTextReaderAsync.
	/// </summary>
	internal static async ValueTask<string> ExtractAsync(string path)
	{
		using var reader = await ExtractTextReaderAsync(path);
		return await reader.ReadToEndAsync();
	}

	/// <summary>
	/// The caller owns the returned reader and must dispose it to release the file handle.
	/// </summary>
	internal static async ValueTask<TextReader> ExtractTextReaderAsync(string path)
	{
		var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
		var encoding = await DetectFileEncodingAsync(fileStream);
		// Rewinds after the probe so the StreamReader sees the whole file; StreamReader then skips
		// a BOM that matches its encoding.
		fileStream.Position = 0;
		return new StreamReader(fileStream, encoding);
	}

	private static async ValueTask<Encoding> DetectFileEncodingAsync(FileStream fileStream)
	{
		byte[] bom = new byte[4];
		// With throwOnEndOfStream false, a file under four bytes leaves the remaining slots zero.
		// For example, a two-byte file FF FE gives FF FE 00 00 and is read as UTF-16
		// little-endian.
		await fileStream.ReadAtLeastAsync(bom, 4, false);

		// The first byte selects the case and the guard checks the rest. An empty file gives 00 00
		// 00 00, fails the 0x00 guard and falls through to Encoding.Default.
		switch (bom[0])
		{
			case 0x2b when bom[1] == 0x2f && bom[2] == 0x76:
				return Encoding.UTF7;
			case 0xef when bom[1] == 0xbb && bom[2] == 0xbf:
				return Encoding.UTF8;
			case 0xff when bom[1] == 0xfe:
				return Encoding.Unicode;
			case 0xfe when bom[1] == 0xff:
				return Encoding.BigEndianUnicode;
			case 0x00 when bom[1] == 0x00 && bom[2] == 0xfe && bom[3] == 0xff:
				return Encoding.UTF32;
		}

		return Encoding.Default;
	}

	private string ReadRtfContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ExtractByRtfPie(fileInfo);
	}

	/// <summary>
	/// When the HTML result is null or empty, that same value is returned without HTML stripping.
	/// </summary>
	private string ExtractByRtfPie(FileInfo fileInfo)
	{
		string content;
		try
		{
			using var rtfStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
			var html = Rtf.ToHtml(rtfStream);

			content = !string.IsNullOrEmpty(html)
				? HumanReadableTextUtility.GetHtmlText(html)
				: html;
		}
		catch (Exception ex)
		{
			// Any failure, including opening the stream, falls back to ExtractBySpire, and an
			// exception there propagates.
			alm.LogInformation(ex, "Failed extract '{Path}' by RtfPie, fallback to Spire", fileInfo.FullName);
			content = ExtractBySpire(fileInfo);
		}

		return content;
	}

	private string ReadOfficeContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadOfficeContentInternal(fileInfo);
	}

	/// <summary>
	/// The fallback runs only when the first extractor throws; an empty but successful result is
	/// returned as is.
	/// </summary>
	private string ReadOfficeContentInternal(FileInfo fileInfo)
	{
		string content;
		try
		{
			content = SpireTextExtractor.ExtractOffice(fileInfo.FullName);
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}' by Spire, fallback to OpenXml", fileInfo.FullName);
			content = OpenXmlTextExtractor.Extract(fileInfo);
		}

		return content;
	}

	private string ReadPowerPointContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadPowerPointContentInternal(fileInfo);
	}

	private string ReadPowerPointContentInternal(FileInfo fileInfo)
	{
		string content;
		try
		{
			content = SpireTextExtractor.ExtractDocument(fileInfo.FullName);
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}'  doc by Spire, fallback to NPOI", fileInfo.FullName);
			content = NpoiTextExtractor.ExtractDocument(fileInfo.FullName);
		}

		return content;
	}

	private string ReadDocContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadDocContentInternal(fileInfo);
	}

	/// <summary>
	/// Here NpoiTextExtractor is tried first and SpireTextExtractor second, the reverse of most
	/// other readers.
	/// </summary>
	private string ReadDocContentInternal(FileInfo fileInfo)
	{
		string content;
		try
		{
			content = NpoiTextExtractor.Extract(fileInfo);
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}' doc by Spire, fallback to NPOI", fileInfo.FullName);
			content = SpireTextExtractor.Extract(fileInfo.FullName);
		}

		return content;
	}

	private string ReadWpsService(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadWpsContentInternal(fileInfo);
	}

	/// <summary>
	/// Shared by both the WPS and the WPS-compatible file paths.
	/// </summary>
	private string ReadWpsContentInternal(FileInfo fileInfo)
	{
		string content;
		try
		{
			content = ExtractBySpire(fileInfo);
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}' wps by Spire, fallback to NPOI", fileInfo.FullName);
			content = NpoiTextExtractor.Extract(fileInfo);
		}

		return content;
	}

	private string ReadWpsCompatibleContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadWpsContentInternal(fileInfo);
	}

	private string ExtractBySpire(FileInfo fileInfo)
	{
		return SpireTextExtractor.Extract(fileInfo.FullName);
	}

	private string ReadDocxContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadDocxContentInternal(fileInfo);
	}

	private string ReadDocxContentInternal(FileInfo fileInfo)
	{
		string content;
		try
		{
			content = SpireTextExtractor.ExtractDocument(fileInfo.FullName);
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}'  doc by Spire, fallback to NPOI", fileInfo.FullName);
			content = NpoiTextExtractor.ExtractDocument(fileInfo.FullName);
		}

		return content;
	}

	private string ReadPdfContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadPdfContentInternal(fileInfo);
	}

	private string ReadPdfContentInternal(FileInfo fileInfo)
	{
		// The first tier runs only when alu is true. Its failure is logged and swallowed so the
		// next two tiers still run.
		if (alu)
		{
			try
			{
				return ExtractByPdfToText(fileInfo);
			}
			catch (Exception ex)
			{
				alm.LogInformation(ex, "Failed extract '{Path}' pdf by pdftotext, fallback to PdfSharp", fileInfo.FullName);
			}
		}

		string content;
		try
		{
			content = PdfTextExtractor.ExtractText(fileInfo.FullName, 0);
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}' pdf by PdfSharp, fallback to Spire", fileInfo.FullName);
			// If this last fallback also throws, the exception leaves the method.
			content = DocumentTextExtractor.ReadPdfText(fileInfo.FullName);
		}

		return content;
	}

	private string ReadSpireContent(FileContentRequately fileContentRequately)
	{
		var fileInfo = GetPhysicalFile(fileContentRequately.FileStore);
		return ReadSpireContent(fileInfo);
	}

	private string ReadSpireContent(FileInfo fileInfo)
	{
		string content;
		try
		{
			content = SpireTextExtractor.Extract(fileInfo.FullName);
		}
		catch (Exception ex) when (IsFileLocked(ex))
		{
			throw;
		}
		catch (Exception ex)
		{
			alm.LogInformation(ex, "Failed extract '{Path}'  doc by Spire, fallback to NPOI", fileInfo.FullName);
			content = NpoiTextExtractor.Extract(fileInfo.FullName);
		}

		return content;
	}

	public static Task<TextReader> ExtractAsync(string path, ExtractorType extractorType) =>
		ContentExtractHostUtility.StartExtractHostAsync(path, extractorType, false);

	/// <summary>
	/// All extraction runs synchronously before Task.FromResult, so exceptions are thrown by the
	/// call itself rather than stored in the returned task.
	/// </summary>
	public Task<string> ReadTextAsync(FileContentRequately fileContentRequately)
	{
		// Txt and Text share the line reader, and Htm goes through the office reader. Every type
		// not listed uses ReadSpireContent, the only path with a filter that rethrows locked-file
		// errors.
		var ret = fileContentRequately.FileStore.FileType switch
		{
			FileType.Rtf => ReadRtfContent(fileContentRequately),
			FileType.Txt => ReadTxtContent(fileContentRequately),
			FileType.Htm => ReadOfficeContent(fileContentRequately),
			FileType.Ppt => ReadPowerPointContent(fileContentRequately),
			FileType.Pptx => ReadPowerPointContent(fileContentRequately),
			FileType.Doc => ReadDocContent(fileContentRequately),
			FileType.Wps => ReadWpsService(fileContentRequately),
			FileType.Docx => ReadDocxContent(fileContentRequately),
			FileType.Pdf => ReadPdfContent(fileContentRequately),
			FileType.Text => ReadTxtContent(fileContentRequately),
			_ => ReadSpireContent(fileContentRequately)
		};
		return Task.FromResult(ret);
	}

	/// <summary>
	/// Returns false when the physical info is not a FileInfo or the file is at most one megabyte,
	/// so only larger files are ever flagged. Otherwise the content counts as incomplete when it is
	/// shorter than ContentLengthEstimator.Estimate.
	/// </summary>
	private static bool IsContentIncomplete(IFileInfo fileInfo, string content)
	{
		if (fileInfo.GetPhysicalFileInfo() is not FileInfo internalFileInfo)
		{
			return false;
		}

		if (internalFileInfo.Length <= SizeUnit.FromMegabytes(1d))
		{
			return false;
		}

		return content.Length < ContentLengthEstimator.Estimate(internalFileInfo);
	}

	/// <summary>
	/// Scales file size to 100 characters per megabyte; for example, a file that SizeUnit reports
	/// as 5 MB gives 500.
	/// </summary>
	private static double GetMinimumContentLength(FileInfo fileInfo)
	{
		return SizeUnit.ToMegabytes((ulong) fileInfo.Length) * 100d;
	}
}
