/*
 * Extracts text from a PDF file in one of two ways: reading PDFium's embedded text layer rectangle
 * by rectangle, or rendering each page to an image and passing it to an ITextRecognizer for OCR.
 * It also gives a cost figure that grows linearly with file size.
 */
using PDFiumSharp;
using PDFiumSharp.Enums;
using PDFiumSharp.Types;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa.Common.Core;

namespace VeltaZa.Common
{
    internal class PdfTextReader
    {
        public static string ReadText(string path)
        {
            var text = new StringBuilder(1024 * 8);
            using (var document = new PdfDocument(path))
                for (var pageIndex = 0; pageIndex < document.Pages.Count; pageIndex++)
                {
                    var textPage = PDFium.FPDFText_LoadPage(document.Pages[pageIndex].Handle);
                    // Counts text rectangles starting at character 0, with 1,000,000 as the
                    // character count, so in practice the whole page is covered.
                    var rectCount = PDFium.FPDFText_CountRects(textPage, 0, 1000000);

                    for (var rectIndex = 0; rectIndex < rectCount; rectIndex++)
                    {
                        PDFium.FPDFText_GetRect(textPage, rectIndex, out var left, out var top, out var right, out var bottom);
                        // Each rectangle's text is written on its own line, so line breaks follow
                        // PDFium's rectangle layout rather than the page's visual lines.
                        var boundedText = PDFium.FPDFText_GetBoundedText(textPage, left, top, right, bottom);
                        text.AppendLine(boundedText);
                    }
                    // The text page stays open until all rectangles are read, because GetRect and
                    // GetBoundedText both use its handle.
                    PDFium.FPDFText_ClosePage(textPage);
                }
            return text.ToString();
        }

        /// <summary>
        /// The megabyte figure is multiplied by 100, so a file that converts to 2 MB gives 200.
        /// </summary>
        public static double EstimateCost(FileInfo file) => SizeUnits.BytesToMegabytes((ulong)file.Length) * 100d;

        public static async Task<string> ReadTextByOcrAsync(string path, ITextRecognizer recognizer, CancellationToken cancellationToken = default)
        {
            var text = new StringBuilder(1024 * 8);
            using (var document = new PdfDocument(path))
            {
                var pageNumber = 1;
                foreach (var page in document.Pages)
                {
                    // The separator goes only between pages, never before the first page.
                    if (pageNumber > 1)
                        text.AppendLine("----------------------");

                    // Page sizes are in points (1/72 inch); scaling to 96 DPI turns a 612-point
                    // width into 816 pixels.
                    var width = (int)(page.Width / 72d * 96d);
                    var height = (int)(page.Height / 72d * 96d);
                    using (var bitmap = new PDFiumBitmap(width, height, true))
                    {
                        // The bitmap has an alpha channel, so it is filled white first; otherwise
                        // areas the page does not paint would stay transparent in the image sent
                        // to OCR.
                        bitmap.Fill(new FPDF_COLOR(255, 255, 255, 255));
                        page.Render(bitmap, PageOrientations.Normal, RenderingFlags.None);
                        using (var stream = new MemoryStream())
                        {
                            bitmap.Save(stream, 72d, 72d);
                            // Saving leaves the stream at its end, so it is rewound before the
                            // recognizer reads it.
                            stream.Seek(0L, SeekOrigin.Begin);
                            // The recognizer gets no cancellation token, so a page that has
                            // started is always finished; cancellation is checked only after it.
                            var pageText = await recognizer.RecognizeStreamAsync(stream, default(CancellationToken));
                            if (!string.IsNullOrEmpty(pageText))
                                text.AppendLine(pageText);

                            if (cancellationToken.IsCancellationRequested)
                            {
                                // Records in the output that reading stopped early, then skips the
                                // remaining pages.
                                text.AppendLine("-------------------\r\nOCR 超时时间已到，取消后续读取");
                                break;
                            }
                        }
                    }
                    pageNumber++;
                }
            }
            return text.ToString();
        }
    }
}
