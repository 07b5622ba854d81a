/*
 * Pulls the text out of a PDF page by page with iText's simple extraction strategy and joins it
 * into one string, with an optional length limit that stops the loop after the page that crosses
 * it. The async overload does the same, but a page with no extractable text goes to OCR instead.
 * It first renders the page through a gh_eval_m4 listener to a JPEG and sends that to the OCR
 * service. If that yields nothing, it tiles the page's image XObjects onto a large canvas and
 * sends that canvas instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using iText.Kernel.Pdf.Xobject;

namespace VeltaZa.Backend;
internal class gh_eval_m3
{
    /// <summary>
    /// 从PDF文件中提取文本内容
    /// </summary>
    /// <param name="pdfPath">PDF文件路径</param>
    /// <param name="maxTextLength">最大文本长度（防止过大文件），0表示不限制</param>
    /// <returns>提取的文本内容</returns>
    public static string eval_a(string pdfPath, int maxTextLength = 0)
    {
        var textBuilder = new System.Text.StringBuilder();

        using (var pdfDocument = new PdfDocument(new PdfReader(pdfPath)))
        {
            // iText page numbers are 1-based, so the loop runs from 1 up to GetNumberOfPages
            // inclusive.
            int currentPageIndex = 1;

            // 遍历所有页面
            while (currentPageIndex <= pdfDocument.GetNumberOfPages())
            {
                // A fresh strategy is created per page because SimpleTextExtractionStrategy
                // accumulates its result; reusing one would repeat earlier pages' text.
                var strategy = new SimpleTextExtractionStrategy();
                var pageText = PdfTextExtractor.GetTextFromPage(pdfDocument.GetPage(currentPageIndex), strategy);
                // The limit is checked before appending, and the page that crosses it is still
                // appended whole before stopping; with limit 100, 80 collected and a 50-character
                // page, the result has 130 characters. A limit of 0 disables the check.
                if (maxTextLength > 0 && textBuilder.Length + pageText.Length > maxTextLength)
                {
                    textBuilder.Append(pageText);
                    break;
                }
                textBuilder.Append(pageText);
                currentPageIndex++;
            }
            return textBuilder.ToString();
        }
    }

    /// <summary>
    /// Unlike the first overload, page texts are joined with AppendLine, and any OCR text for a
    /// page is added before that page's own empty text.
    /// </summary>
    public static async Task<string> eval_a(string pdfPath, gh_eval_am1 ocrService, int maxTextLength = 0)
    {
        var textBuilder = new System.Text.StringBuilder();

        using var outputStream = new MemoryStream();
        var pdfWriter = new PdfWriter(outputStream);
        // The document is opened with both a reader and a writer over an in-memory stream, and
        // both are disposed when the block ends.
        using (var pdfDocument = new PdfDocument(new PdfReader(pdfPath), pdfWriter))
        {

            int currentPageIndex = 1;

            // 遍历所有页面
            while (currentPageIndex <= pdfDocument.GetNumberOfPages())
            {
                var strategy = new SimpleTextExtractionStrategy();
                var page = pdfDocument.GetPage(currentPageIndex);

                var pageText = PdfTextExtractor.GetTextFromPage(page, strategy);

                // Only pages that yield no text at all are sent to OCR; a page with any extracted
                // text skips both OCR attempts.
                if (string.IsNullOrEmpty(pageText))
                {
                    var resources = page.GetResources();
                    var xObjects = resources.GetResource(PdfName.XObject);

                    bool isSingleImage = false;
                    if (xObjects != null)
                    {
                        var objectNames = xObjects.KeySet(); // 获取所有引用的xobject名称
                        if (objectNames != null && objectNames.Count == 1)
                        {
                            var objects = xObjects.Values();
                            if (objects != null)
                            {
                                var singleStream = objects.FirstOrDefault() as PdfStream;
                                var singleSubtype = singleStream?.GetAsName(PdfName.Subtype);
                                isSingleImage = singleSubtype != null && singleSubtype.GetValue().Equals("Image");
                            }
                        }
                    }

                    bool pageOcrFound = false;
                    {
                        // The renderer is built for this page and fed the page's content bytes and
                        // resources by PdfCanvasProcessor; its eval_d image is then saved as JPEG.
                        var renderer = new gh_eval_m4(page);
                        new PdfCanvasProcessor(renderer).ProcessContent(page.GetContentBytes(), resources);

                        using (var pageImageStream = new MemoryStream())
                        {
                            renderer.eval_d.Save(pageImageStream, ImageFormat.Jpeg);
                            var pageImageBytes = pageImageStream.ToArray();
                            // The bytes go into a new stream because after Save the first stream's
                            // position is at its end; the new one starts at position 0 for the OCR
                            // call.
                            using (var ms = new MemoryStream(pageImageBytes))
                            {
                                var ocrText = await ocrService.eval_by(ms);
                                if (!string.IsNullOrEmpty(ocrText))
                                {
                                    textBuilder.AppendLine(ocrText);
                                    pageOcrFound = true;
                                }
                            }
                        }

                        // The canvas is ten times the page size in PDF units, so a 612 by 792 page
                        // gives a 6120 by 7920 pixel canvas.
                        float scale = 10f;
                        int canvasWidth = (int)(page.GetPageSize().GetWidth() * scale);
                        int canvasHeight = (int)(page.GetPageSize().GetHeight() * scale);
                        using var canvas = new Bitmap(canvasWidth, canvasHeight);
                        using (var graphics = Graphics.FromImage(canvas))
                        {
                            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            int offsetX = 0;
                            int offsetY = 0;
                            int rowHeight = 0;

                            // Images are laid out left to right in rows; rowHeight tracks the
                            // tallest image in the current row so a wrapped row starts below it.
                            // On a 6120-wide canvas, images 4000 and 3000 wide put the second one
                            // on a new row, because 4000 + 3000 ≥ 6120.
                            if (xObjects != null)
                            {
                                foreach (var xObject in xObjects.Values())
                                {
                                    // Entries that are not streams are skipped, and the subtype
                                    // check below also skips Form XObjects.
                                    var stream = xObject as PdfStream;
                                    if (stream == null)
                                    {
                                        continue;
                                    }
                                    var subtype = stream.GetAsName(PdfName.Subtype);
                                    if (subtype != null && subtype.GetValue().Equals("Image"))
                                    {
                                        var pdfImageXObject = new PdfImageXObject(stream);
                                        var width = (int)pdfImageXObject.GetWidth();
                                        var height = (int)pdfImageXObject.GetHeight();
                                        var imageBytes = pdfImageXObject.GetImageBytes();
                                        using (var ms = new MemoryStream(imageBytes))
                                        {
                                            // Bitmap must be able to parse the bytes returned by
                                            // GetImageBytes; if it cannot, the constructor throws
                                            // and the whole call fails.
                                            using var image = new Bitmap(ms);
                                            if (offsetX + width >= canvasWidth)
                                            {
                                                offsetY += rowHeight;
                                                offsetX = 0;
                                                rowHeight = 0;
                                            }
                                            if (height > rowHeight)
                                            {
                                                rowHeight = height;
                                            }
                                            graphics.DrawImage(image, new Rectangle(offsetX, offsetY, image.Width, image.Height));
                                            offsetX += width;
                                        }
                                    }
                                }
                            }

                            // The merged canvas is sent to OCR only when the rendered page
                            // produced no OCR text and at least one image was drawn, which moves
                            // offsetX or offsetY past 0.
                            if (!pageOcrFound && (offsetX > 0 || offsetY > 0))
                            using (var mergedStream = new MemoryStream())
                            {
                                canvas.Save(mergedStream, ImageFormat.Jpeg);
                                var mergedBytes = mergedStream.ToArray();
                                using (var ms = new MemoryStream(mergedBytes))
                                {
                                    var ocrText = await ocrService.eval_by(ms);
                                    if (!string.IsNullOrEmpty(ocrText))
                                    {
                                        textBuilder.AppendLine(ocrText);
                                    }
                                }
                            }
                        }
                    }
                }

                // textBuilder.Length already includes any OCR text for this page, so OCR output
                // counts toward the limit even though pageText is empty here.
                if (maxTextLength > 0 && textBuilder.Length + pageText.Length > maxTextLength)
                {
                    textBuilder.AppendLine(pageText);
                    break;
                }
                textBuilder.AppendLine(pageText);


                currentPageIndex++;
            }
        }

        // The text is returned after the using block has disposed the document.
        return textBuilder.ToString();
    }
}
