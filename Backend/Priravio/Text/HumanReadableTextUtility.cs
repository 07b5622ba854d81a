/*
 * Extracts trimmed, normalized readable text from a raw HTML string. The public GetHtmlText parses
 * the markup, GetHtmlNode chooses the root node, and the private overload takes that node's inner
 * text, trims it and passes it to TextNormalizer. For WeChat article pages, only the page-content
 * element is read; every other page uses the whole document. Split forwards directly to
 * TextSplitUtility.
 */
using HtmlAgilityPack;
using Priravio.Text.Split;

namespace Priravio.Text
{
    internal class HumanReadableTextUtility
    {
        public static string GetHtmlText(string content)
        {
            HtmlDocument htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(content);

            // WeChat
            HtmlNode htmlNode = GetHtmlNode(content, htmlDocument);
            string text = GetHtmlText(htmlNode);

            return text;
        }

        private static HtmlNode GetHtmlNode(string content, HtmlDocument htmlDocument)
        {
            HtmlNode htmlNode = htmlDocument.DocumentNode;

            if (IsWeChatSite(content))
            {
                // If the content matched the WeChat checks but no element has this id, pageContent
                // is null and the document root is kept.
                HtmlNode? pageContent = htmlDocument.DocumentNode.OwnerDocument.GetElementbyId("page-content");
                if (pageContent != null)
                {
                    htmlNode = pageContent;
                }
            }

            return htmlNode;
        }

        private static bool IsWeChatSite(string content)
        {

            // Both tests are ordinal substring searches on the raw markup, so a match anywhere,
            // even inside a script or attribute, counts.
            return content.IndexOf("https://mp.weixin.qq.com/s/", StringComparison.Ordinal) != -1 && content.IndexOf("id=\"page-content\"", StringComparison.Ordinal) != -1;
        }

        private static string? GetHtmlText(HtmlNode h)
        {
            string? text = null;
            string? innerText = h.InnerText;
            if (innerText != null)
            {
                text = innerText.Trim();
            }

            // Text is null only when InnerText was null; a string that is empty after trimming
            // still goes to the normalizer.
            if (text == null)
            {
                return null;
            }

            return TextNormalizer.Normalize(text);
        }

        public static IEnumerable<StringFragment> Split(string content, SplitOption splitOption)
        {
            return TextSplitUtility.Split(content, splitOption);
        }
    }
}
