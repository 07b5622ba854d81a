/*
 * Extracts the plain text of a .pptx presentation. ReadText opens the package read-only, walks the
 * slide id list in presentation order, resolves each entry to its slide part through the
 * relationship id, and passes that part to ReadParagraphs. ReadParagraphs builds one string per
 * DrawingML paragraph from its text runs. It returns null when a slide yields nothing, and
 * ReadText skips that slide. ReadText appends the collected paragraphs with no separator between
 * them.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NPOI_Comm
{
    class PptxTextReader
    {
        [NonSerialized()] private string state;


        /// <summary>
        /// Output order follows the SlideIdList order, not the order of parts in the package.
        /// Paragraphs are joined with nothing between them, so paragraphs "A" and "B" on one slide,
        /// then "C" on the next slide, give "ABC".
        /// </summary>
        public static string ReadText(FileInfo file)
        {
            PooledStringBuilder collector = new PooledStringBuilder(1024);
            // Opening with isEditable false leaves the file unchanged, and the using block
            // disposes the package before the collected text is turned into a string.
            using (PresentationDocument presentationDocument = PresentationDocument.Open(file.FullName, isEditable: false))
            {
                OpenXmlElementList childElements = presentationDocument.PresentationPart.Presentation.SlideIdList.ChildElements;
                for (int i = 0; i < childElements.Count; i++)
                {
                    // The relationship id stored on each SlideId is what links that list entry to
                    // its slide part.
                    LinkedList<string> linkedList = ReadParagraphs((SlidePart)presentationDocument.PresentationPart.GetPartById((childElements[i] as SlideId).RelationshipId));
                    // A null list means the slide had no Slide element or no paragraph with any
                    // text, so there is nothing to append.
                    if (linkedList == null)
                    {
                        continue;
                    }
                    using LinkedList<string>.Enumerator enumerator = linkedList.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        string current = enumerator.Current;
                        collector.Append(current);
                    }
                }
            }
            return collector.ToString();
        }

        private static string ReadSlideText(SlidePart slidePart)
        {
            string text = "";
            IEnumerator<DocumentFormat.OpenXml.Presentation.Text> enumerator = slidePart.Slide.Descendants<DocumentFormat.OpenXml.Presentation.Text>().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DocumentFormat.OpenXml.Presentation.Text current = enumerator.Current;
                    text = text + current.Text + " ";
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return text.Trim();
        }

        /// <summary>
        /// Throws on a null part and returns null, rather than an empty list, when the part has no
        /// slide or no paragraph holds text, so callers must check for null.
        /// </summary>
        public static LinkedList<string> ReadParagraphs(SlidePart slidePart)
        {
            if (slidePart == null)
            {
                throw new ArgumentNullException("slidePart");
            }
            if (slidePart.Slide == null)
            {
                return null;
            }
            LinkedList<string> linkedList = new LinkedList<string>();
            IEnumerator<DocumentFormat.OpenXml.Drawing.Paragraph> enumerator = slidePart.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DocumentFormat.OpenXml.Drawing.Paragraph current = enumerator.Current;
                    StringBuilder stringBuilder = new StringBuilder();
                    // Text runs inside one paragraph are joined without spaces, so runs "Hel" and
                    // "lo" become "Hello", which keeps words whole when formatting splits them
                    // into several runs.
                    IEnumerator<DocumentFormat.OpenXml.Drawing.Text> enumerator2 = current.Descendants<DocumentFormat.OpenXml.Drawing.Text>().GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            DocumentFormat.OpenXml.Drawing.Text current2 = enumerator2.Current;
                            stringBuilder.Append(current2.Text);
                        }
                    }
                    finally
                    {
                        if (enumerator2 != null)
                        {
                            enumerator2.Dispose();
                        }
                    }
                    // Paragraphs with no text, such as blank lines, are left out of the list.
                    if (stringBuilder.Length > 0)
                    {
                        linkedList.AddLast(stringBuilder.ToString());
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            if (linkedList.Count <= 0)
            {
                return null;
            }
            return linkedList;
        }
    }

}
