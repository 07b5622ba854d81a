/*
 * Extracts plain text from Word and Excel files with NPOI. A legacy .doc is read whole as the text
 * of its document range. A .docx is walked through its headers, then its body paragraphs and
 * tables, then its footers, and each piece goes to a gh_eval_wv collector whose ToString gives the
 * result. A spreadsheet of either format is opened by WorkbookFactory and passed to the matching
 * extractor, set to include sheet names and cell comments, to show formulas instead of results,
 * and to skip headers and footers.
 */
using NPOI.HSSF.Extractor;
using NPOI.HSSF.UserModel;
using NPOI.HWPF;
using NPOI.SS.UserModel;
using NPOI.WP.UserModel;
using NPOI.XSSF.Extractor;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using System.Collections.Generic;
using System.IO;

internal class gh_eval_ana
{
    #region Methods (6) 

    // Public Methods (2) 

    public static string eval_b(FileInfo file)
    {
	{
	    // The stream is opened before the try so that the finally block only has to dispose it,
	    // whether reading succeeds or throws.
	    var stream = file.OpenRead();
	    try
	    {
		return new HWPFDocument(stream).GetRange().Text;
	    }
	    finally
	    {
		if (stream != null)
		    stream.Dispose();
	    }
	}
    }

    public static string eval_b(string path)
    {
	var collector = new gh_eval_wv();
	using (var f = File.OpenRead(path))
	{
	    var document = new XWPFDocument(f);
	    if (document.HeaderList != null)
		if (document.HeaderList.Count > 0)
		    foreach (var header in document.HeaderList)
			collector.eval_c(header.Text);

	    foreach (var element in document.BodyElements)
	    {

		string text = null;

		var paragraph = element as XWPFParagraph;
		if (paragraph != null)
		{
		    text = paragraph.Text;
		    // The emptiness test uses Text, but the string collected is ParagraphText.
		    if (!string.IsNullOrEmpty(text))
		    {
			var paragraphText = paragraph.ParagraphText;
			collector.eval_c(paragraphText);
		    }
		}
		else
		{
		    var table = element as XWPFTable;
		    if (table != null)
		    {
			text = table.Text;
			if (!string.IsNullOrEmpty(text))
			{
			    var tableText = table.Text;
			    collector.eval_c(tableText);
			}
		    }
		}

	    }

	    if (document.FooterList != null)
		foreach (var footer in document.FooterList)
		    collector.eval_c(footer.Text);
	}

	return collector.ToString();
    }

    /// <summary>
    /// This is a lazy iterator, so the file stays open until enumeration ends or the enumerator is
    /// disposed. Empty paragraphs and tables are yielded too.
    /// </summary>
    private static IEnumerable<string> ReadDocxTexts(FileInfo file)
    {
	using (var stream = File.OpenRead(file.FullName))
	{
	    var document = new XWPFDocument(stream);
	    if (document.HeaderList != null)
		foreach (var header in document.HeaderList)
		    yield return header.Text;

	    foreach (var element in document.BodyElements)
	    {
		if (element is XWPFParagraph)
		    yield return (element as XWPFParagraph).ParagraphText;
		else if (element is XWPFTable)
		    yield return (element as XWPFTable).Text;
	    }

	    if (document.FooterList != null)
		foreach (var footer in document.FooterList)
		    yield return footer.Text;
	}
    }

    public static string eval_a(string path)
    {
	IWorkbook workbook;
	HSSFWorkbook hssfWorkbook;

	using (var stream = File.OpenRead(path))
	{
	    // WorkbookFactory picks the format from the stream content, and extraction runs before the
	    // stream is closed.
	    workbook = WorkbookFactory.Create(stream);

	    if (workbook is XSSFWorkbook)
		return ExtractXssfText(workbook);

	    else
		hssfWorkbook = workbook as HSSFWorkbook;

	    if (hssfWorkbook != null)
		return ExtractHssfText(hssfWorkbook);

	    // Reached only for a workbook that is neither XSSF nor HSSF.
	    return null;
	}
    }

    private static string ExtractHssfText(HSSFWorkbook workbook)
    {
	ExcelExtractor extractor = new ExcelExtractor(workbook);
	extractor.IncludeHeaderFooter = false;
	extractor.IncludeCellComments = true;
	extractor.IncludeSheetNames = true;
	extractor.FormulasNotResults = true;
	return extractor.Text;
    }

    private static string ExtractXssfText(IWorkbook workbook)
    {
	XSSFExcelExtractor extractor = new XSSFExcelExtractor((XSSFWorkbook)workbook);
	extractor.SetIncludeHeadersFooters(false);
	extractor.SetIncludeCellComments(true);
	extractor.SetIncludeSheetNames(true);
	extractor.SetFormulasNotResults(true);
	return extractor.Text;
    }

    #endregion Methods 
}
