// The app services the root's explicit list (AppServiceConventionRegistration) names and no first-commit file declares,
// written from that list: only the actions it names, each handing its job to the built service that does it.
// The services the list names that are built under other names are joined by aliases.
global using ExternalSearchAppService = SearchAppService;
global using SelfTestAppService = VeltaZa.Backend.Services.SelfTestAppService;
global using FileSystemBrowseAppService = VeltaZa.Backend.FileSystem.FileSystemBrowseAppService;

using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa
{
    /// <summary>How much of the program is on: the semantic text search (TextSpanAppService) only at <see cref="Full"/>.</summary>
    internal enum FeatureLevel
    {
        Basic,
        Full
    }

    internal interface IFeatureProfile
    {
        FeatureLevel GetLevel();
    }

    /// <summary>The program's feature profile; when none is registered every feature is on.</summary>
    internal interface IFeatureProfileProvider
    {
        IFeatureProfile GetProfile();
    }

    internal class ApplicationVersionInfoDto
    {
        public string ProductVersion { get; set; }

        public string FileVersion { get; set; }

        public string ProductName { get; set; }
    }

    /// <summary>api/app/application: the program's version, as the built <see cref="VersionInfoProvider"/> reads it.</summary>
    internal class ApplicationAppService(IServiceProvider serviceProvider) : gh_eval_blg(serviceProvider)
    {
        public ApplicationVersionInfoDto GetApplicationVersionInfo()
        {
            var info = new VersionInfoProvider(serviceProvider).GetFileVersionInfo();
            return new ApplicationVersionInfoDto
            {
                ProductVersion = info.ProductVersion,
                FileVersion = info.FileVersion,
                ProductName = info.ProductName
            };
        }
    }
}

namespace VeltaZa.FileSystem
{
    /// <summary>
    /// api/app/file-system-source: adds a folder as a search source (the built search sources' add); the contract's actions
    /// (data folder size, source removal, setup retry) answered by the built FileSystemSource controller.
    /// </summary>
    internal class FileSystemSourceAppService(IServiceProvider serviceProvider, ISearchSourceService sources) : gh_eval_blg(serviceProvider), IFileSystemSourceAppService
    {
        public Task<bool> AddSource(AddSearchSourceInput input)
        {
            ArgumentNullException.ThrowIfNull(input);
            return sources.AddAsync(input);
        }

        [HttpPost, HttpGet]
        public Task<DataDirectorySizeDto> GetDataDirectorySize() => Controller().GetDataDirectorySize();

        [HttpPost]
        public Task<ApiActionResult<object>> RemoveSource([Required][FromBody] RemoveSourceDto model) => Controller().RemoveSource(model);

        [HttpPost]
        public Task<ApiActionResult<object>> RetrySetup([FromBody][Required] RetrySetupDto model) => Controller().RetrySetup(model);

        private VeltaZa.Backend.FileSystem.Controllers.FileSystemSourceController Controller() =>
            ActivatorUtilities.CreateInstance<VeltaZa.Backend.FileSystem.Controllers.FileSystemSourceController>(serviceProvider);
    }

    /// <summary>api/app/file-system-predefined-filter/add: adds an ignore rule (the built file-system-ignore app service's add).</summary>
    internal class FileSystemPredefinedFilterAppService(IServiceProvider serviceProvider) : gh_eval_blg(serviceProvider)
    {
        public Task<CustomFilterModel> Add(CustomFilterModel input)
        {
            ArgumentNullException.ThrowIfNull(input);
            return ActivatorUtilities.CreateInstance<VeltaZa.Backend.FileSystem.Services.FileSystemIgnoreAppService>(serviceProvider).AddAsync(input);
        }
    }

    internal class HighlightFileContentRequest
    {
        public string Path { get; set; }

        public string[] Keywords { get; set; }
    }

    internal class HighlightContentArraySegmentRequest
    {
        public string Content { get; set; }

        public int Offset { get; set; }

        public int? Count { get; set; }

        public string[] Keywords { get; set; }
    }

    /// <summary>
    /// api/app/file-preview: a file's text (the built file text reader) and a text with its keywords marked
    /// (<c>&lt;em&gt;</c>, case-insensitive).
    /// </summary>
    internal class FilePreviewAppService(IServiceProvider serviceProvider, gh_eval_av4 fileTextReader) : gh_eval_blg(serviceProvider), IFilePreviewAppService
    {
        public async Task<string> HighlightFileContent(HighlightFileContentRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var text = await GetFileTextByPath(request.Path);
            return await Highlight(text, request.Keywords);
        }

        public Task<string> HighlightContentArraySegment(HighlightContentArraySegmentRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var content = request.Content ?? string.Empty;
            var offset = Math.Clamp(request.Offset, 0, content.Length);
            var count = Math.Clamp(request.Count ?? content.Length - offset, 0, content.Length - offset);
            return Highlight(content.Substring(offset, count), request.Keywords);
        }

        public async Task<string> GetFileTextByPath(string path)
        {
            var result = await fileTextReader.eval_a(path, gh_eval_hm.Default);
            return result.eval_c;
        }

        /// <summary>The keywords marked by the text highlighter of the span search (TextHighlighter); a text without them as it is.</summary>
        internal static async Task<string> Highlight(string text, string[] keywords)
        {
            using var scope = await new VeltaZa.Backend.Search.Highlight.TextHighlighter().HighlightAsync(
                new VeltaZa.Backend.Search.Query.KeywordGroup(string.Join(" ", keywords ?? [])));
            return await scope.HighlightAsync(text) ?? text;
        }
    }

    internal class SimpleFileSearchTestResult
    {
        public long ElapsedMilliseconds { get; set; }

        public string Result { get; set; }
    }

    /// <summary>api/app/simple-file-search-test/test-perf: times one run of the built file search (FileSearchUseCase).</summary>
    internal class SimpleFileSearchTestAppService(IServiceProvider serviceProvider) : gh_eval_blg(serviceProvider)
    {
        public async Task<SimpleFileSearchTestResult> TestPerf(VeltaZa.Backend.FileSystem.Search.Argument.FileSearchRequest model)
        {
            ArgumentNullException.ThrowIfNull(model);
            var useCase = ActivatorUtilities.CreateInstance<VeltaZa.Backend.FileSystem.UseCase.FileSearchUseCase>(serviceProvider);
            var watch = Stopwatch.StartNew();
            var result = await useCase.Execute(model);
            return new SimpleFileSearchTestResult { ElapsedMilliseconds = watch.ElapsedMilliseconds, Result = result };
        }
    }

    internal class ContentResolveTestInput
    {
        public string Path { get; set; }
    }

    /// <summary>api/app/content-resolve-test/resolve-by-path: a file's content as the built content resolve reads it.</summary>
    internal class ContentResolveTestAppService(IServiceProvider serviceProvider, gh_eval_av4 fileTextReader) : gh_eval_blg(serviceProvider)
    {
        public async Task<string> ResolveByPath(ContentResolveTestInput model)
        {
            ArgumentNullException.ThrowIfNull(model);
            var result = await fileTextReader.eval_a(model.Path, gh_eval_hm.Default);
            return result.eval_c;
        }
    }
}
