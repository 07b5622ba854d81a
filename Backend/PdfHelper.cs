/*
 * Renders the raster images of one PDF page onto a bitmap ten times the page size, and separately
 * pulls page text from a PDF file up to a requested length. An iText content parser feeds
 * PdfHelper image events, and each event decodes the image bytes and draws them onto the shared
 * Graphics at a flipped, scaled position. TextHelper reads pages in order and stops after the page
 * that pushes the total length past the index.
 */
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using iText.Kernel.Pdf.Xobject;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

internal class PdfHelper : IEventListener
{
    private PdfPage page;
    public Graphics gra;
    public Bitmap img;
    /// <summary>
    /// Pixels per PDF unit, used by both the constructor and EventOccurred; a page 612 units wide
    /// gives a 6120-pixel bitmap.
    /// </summary>
    private float scale = 10;
    private byte[] bytearray;

    public PdfHelper(PdfPage Page)
    {
        page = Page;
        int width = (int)(Page.GetPageSize().GetWidth() * scale);
        int height = (int)(Page.GetPageSize().GetHeight() * scale);
        img = new Bitmap(width, height);
        gra = Graphics.FromImage(img);
        gra.InterpolationMode = InterpolationMode.HighQualityBicubic;
    }

    public byte[] getmygraph()
    {
        return bytearray;
    }

    public void EventOccurred(IEventData data, EventType type)
    {
        if (type == EventType.RENDER_IMAGE)
        {
            ImageRenderInfo renderInfo = (ImageRenderInfo)data;

            iText.Kernel.Geom.Vector startPoint = renderInfo.GetStartPoint();
            int x = (int)(startPoint.Get(0) * scale);
            // PDF y grows upward from the bottom, while GDI+ y grows downward from the top, so the
            // page height minus the start y gives the distance from the top.
            int y = (int)((page.GetPageSize().GetHeight() - startPoint.Get(1)) * scale);
            PdfImageXObject imageObject = renderInfo.GetImage();
            byte[] bytes = imageObject.GetImageBytes();
            int width = (int)imageObject.GetWidth();
            int height = (int)imageObject.GetHeight();
            MemoryStream ms = new MemoryStream(bytes);
            try
            {
                using (Bitmap bitmap = new Bitmap(ms))
                {
                    // The image is drawn at its own pixel size without scaling, with its bottom
                    // edge at y.
                    gra.DrawImage(bitmap, new Rectangle(x, y - bitmap.Height, bitmap.Width, bitmap.Height));
                }
            }
            finally
            {
                if (ms != null)
                    ms.Dispose();
            }
        }
    }

    public ICollection<EventType> GetSupportedEvents()
    {
        // Only image events reach EventOccurred.
        return new List<EventType>() { EventType.RENDER_IMAGE };
    }
}

class TextHelper
{
    /// <summary>
    /// 按页读取PDF内容，累计长度超过索引号时返回已读取的文本
    /// </summary>
    /// <param name="pdffilepath">PDF物理路径(绝对路径)</param>
    /// <param name="index">要获取的文本索引号</param>
    /// <returns>返回文本</returns>
    public static string GetTextByKeyWord(string pdffilepath, int index)
    {
        iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(pdffilepath);
        ValueStringBuilder textFromPage = default(ValueStringBuilder);
        try
        {
            for (int pageNumber = 1; pageNumber <= pdfReader.NumberOfPages; pageNumber++)
            {
                string guangbiao = iTextSharp.text.pdf.parser.PdfTextExtractor.GetTextFromPage(pdfReader, pageNumber);
                // With index 100, a first page of 60 characters and a second of 50, the check
                // 60+50>100 passes and 110 characters are returned; an index of 0 or below reads
                // every page.
                if (index > 0 && textFromPage.Length + guangbiao.Length > index)
                {
                    textFromPage.Append(guangbiao);
                    return textFromPage.ToString();
                }
                textFromPage.Append(guangbiao);
            }
            return textFromPage.ToString();
        }
        finally
        {
            // Runs on both return paths, freeing the builder and closing the reader.
            textFromPage.Dispose();
            pdfReader.Close();
        }
    }
}
