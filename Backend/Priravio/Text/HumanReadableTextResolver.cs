/*
 * Converts file text into human-readable text based on the file extension. HTML and HTM content
 * goes straight to HumanReadableTextUtility.GetHtmlText. MHT and MHTML archives are first rendered
 * by a headless Chrome found under the resource directory, and the HTML it produces is passed on
 * to GetHtmlText. That path runs Process, ExtractHtmlFromMht, ExtractHtmlFromMhtByBrowser and then
 * LoadFileAndExtractHtmlByBrowser, which launches one browser per call. Any other extension
 * returns the content unchanged.
 */
using HtmlAgilityPack;
using PuppeteerSharp;
using System;
using System.IO;
using System.Threading.Tasks;
using VeltaZa.Common;

namespace Priravio.Text
{
    /// <summary>
    /// 人类可读文本解析器
    /// </summary>
    class HumanReadableTextResolver
    {
        public HumanReadableTextResolver(ModulePaths resourceDirectory)
        {
            _resourceDirectory = resourceDirectory;
            _chromePath = resourceDirectory.GetPath(["chrome-win", "chrome.exe"]);
            // Availability is checked only once, at construction, so a Chrome executable added
            // later is not picked up by this instance.
            _chromeAvailable = File.Exists(_chromePath);
        }
        private ModulePaths _resourceDirectory;
        private string _chromePath;
        private bool _chromeAvailable;

        /// <summary>
        /// 处理
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="extensionName">文件扩展名</param>
        /// <param name="content">文本</param>
        public async Task<string> Process(string path, string extensionName, string content)
        {
            string textResult = content;
            // A null extension stays null and matches no case, so the content is returned as is.
            // Uppercasing lets ".Mht" match ".MHT".
            string extension = extensionName?.ToUpperInvariant();

            if (extension == ".MHTML" || extension == ".MHT")
            {
                // Without Chrome, MHT and MHTML input falls through and the raw archive text is
                // returned.
                if (_chromeAvailable)
                    textResult = HumanReadableTextUtility.GetHtmlText(await ExtractHtmlFromMht(path, content));
            }
            else
            {
                if (extension == ".HTML" || extension == ".HTM")
                {
                    textResult = HumanReadableTextUtility.GetHtmlText(content);
                }
            }

            return textResult;
        }

        /// <summary>
        /// 网页存档(*.mht/*.mhtml)转为网页文件(*.html)
        /// </summary>
        /// <param name="path">*.mht/*.mhtml的文件路径</param>
        /// <param name="content">*.mht/*.mhtml实际储存的文本</param>
        public async Task<string> ExtractHtmlFromMht(string path, string content)
        {
            return await ExtractHtmlFromMhtByBrowser(path, content);
        }

        /// <summary>
        /// 网页存档(*.mht/*.mhtml)转为网页文件(*.html)
        /// </summary>
        /// <param name="path">*.mht/*.mhtml的文件路径</param>
        /// <param name="content">*.mht/*.mhtml实际储存的文本</param>
        public async Task<string> ExtractHtmlFromMhtByBrowser(string path, string content)
        {
            return await LoadFileAndExtractHtmlByBrowser(path, content);
        }

        /// <summary>
        /// 启动浏览器
        /// </summary>
        public async Task<IBrowser> LaunchAsync()
        {
            // The caller owns the returned browser process and must close it, as
            // LoadFileAndExtractHtmlByBrowser does.
            return await Puppeteer.LaunchAsync(new LaunchOptions
            {
                Browser = SupportedBrowser.Chrome,
                Headless = true,
                ExecutablePath = _chromePath
            });
        }

        /// <summary>
        /// 加载网页文件(*.html)并获取网页源码
        /// </summary>
        /// <param name="path">*.html文件路径</param>
        /// <param name="content">*.html实际储存的文本</param>
        /// <param name="page">Puppeteer框架的浏览器控件</param>
        public static async Task<string> LoadFileAndGetHtmlAsync(string path, string content, IPage page)
        {
            if (File.Exists(path))
            {
                await page.GoToAsync("file://" + path);
            }
            else
            {
                await page.SetContentAsync(content);
            }

            string content1 = await page.GetContentAsync();
            IElementHandle htmlElement = await page.QuerySelectorAsync("html");
            IJSHandle jsHandle = await htmlElement.GetPropertyAsync("innerHTML");
            string htmlByJsHandle = await jsHandle.JsonValueAsync<string>();
            // outerHTML of the document element includes the html tag itself, unlike innerHTML.
            string htmlByEvaluateExpression = await page.EvaluateExpressionAsync<string>("document.documentElement.outerHTML");

            return htmlByEvaluateExpression;
        }

        /// <summary>
        /// 加载网页文件并提取网页源码
        /// </summary>
        /// <remarks>这是一个昂贵的计算过程</remarks>
        public async Task<string> LoadFileAndExtractHtmlByBrowser(string path, string content)
        {
            string htmlText = null;

            IBrowser browser = await LaunchAsync();
            try
            {
                IPage page = await browser.NewPageAsync();
                htmlText = await LoadFileAndGetHtmlAsync(path, content, page);
            }
            finally
            {
                // Closing in finally shuts down Chrome even when loading the page throws. The
                // exception still propagates to the caller.
                await browser.CloseAsync();
            }

            return htmlText;
        }
    }
}
