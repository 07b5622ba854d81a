/*
 * Runs an end-to-end check of face recognition against the running backend. It copies the image
 * named by an environment variable into the test work directory and creates a visual source over
 * that directory, using the first model definition the face-recognition API reports. It then polls
 * until face observations exist, searches the tree by the first detected face, and reads that
 * file's visual subjects. The steps share captured locals, so each later step reads what an
 * earlier one assigned. A created source is removed in the finally block, and cleanup errors
 * become warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// Self-test suite for the face recognition pipeline.
    /// </summary>
    internal class FaceRecognitionSelfTestSuite : ISelfTestSuite
    {
        #region Private Fields

        /// <summary>
        /// Shared by every HTTP read and write in this suite, so responses bind to the private DTO
        /// classes below by camelCase or differently cased names.
        /// </summary>
        private static readonly JsonSerializerOptions jsonOptions =
            new(JsonSerializerDefaults.Web) { PropertyNameCaseInsensitive = true };

        private readonly ILazyService<ISourceAppService> sourceAppService;

        private readonly ILazyService<ISourceController> sourceController;

        /// <summary>
        /// Supplies the base address that every HTTP call is resolved against; RunAsync throws if
        /// there is no current context.
        /// </summary>
        private readonly IRemoteApiProxyContextAccessor remoteApiProxyContextAccessor;

        #endregion Private Fields

        #region Public Constructors

        public FaceRecognitionSelfTestSuite(
            ILazyService<ISourceAppService> sourceAppService,
            ILazyService<ISourceController> sourceController,
            IRemoteApiProxyContextAccessor remoteApiProxyContextAccessor)
        {
            this.sourceAppService = sourceAppService;
            this.sourceController = sourceController;
            this.remoteApiProxyContextAccessor = remoteApiProxyContextAccessor;
        }

        #endregion Public Constructors

        #region Public Properties

        public string Category => "face-recognition";

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Declares a single extended test whose category comes from the Category property.
        /// </summary>
        public IReadOnlyList<SelfTestDefinition> GetTests()
        {
            return
            [
                new SelfTestDefinition
                {
                    Id = "face-recognition-pipeline",
                    Category = Category,
                    DisplayName = "Face Recognition Pipeline",
                    Description = "Verifies add source -> face observation -> file visual subjects -> tree search when a face model and test image are available.",
                    IsExtended = true,
                },
            ];
        }

        public async Task RunAsync(string testId, SelfTestContext context)
        {
            var baseAddress = remoteApiProxyContextAccessor.Current?.BaseAddress
                ?? throw new InvalidOperationException("Remote API proxy context is missing.");
            // A missing variable or a path to a nonexistent file skips the test before any HTTP
            // call or source creation, so nothing needs cleanup.
            var testImage = Environment.GetEnvironmentVariable("TZ_FACE_TEST_IMAGE");
            if (string.IsNullOrWhiteSpace(testImage) || !File.Exists(testImage))
            {
                context.Skip("TZ_FACE_TEST_IMAGE 未配置，或指定文件不存在。");
                return;
            }

            // Disposed when RunAsync returns, after the cleanup in the finally block.
            using var httpClient = new HttpClient();
            var modelDefinitions = await httpClient.GetFromJsonAsync<ModelDefinition[]>(
                new Uri(baseAddress, "api/app/face-recognition/model-defs"),
                jsonOptions);
            // No extension or model means the pipeline cannot run, so the test is skipped rather
            // than failed.
            if (modelDefinitions is null || modelDefinitions.Length == 0)
            {
                context.Skip("未检测到可用的人脸识别扩展或模型。");
                return;
            }

            // Only the first reported model is used; BuildCreateSourceInput turns its extension
            // and model type into the source's model reference.
            var modelDefinition = modelDefinitions[0];
            var sourceDirectory = Path.Combine(context.WorkDirectory, "face-source");
            Directory.CreateDirectory(sourceDirectory);
            // The source directory holds just this copy, and the overwrite flag lets a rerun in
            // the same work directory replace an earlier copy instead of throwing.
            var imagePath = Path.Combine(sourceDirectory, Path.GetFileName(testImage));
            File.Copy(testImage, imagePath, true);
            // Declared outside the try so the finally block can tell whether a source was created
            // and needs removing.
            SourceDto? source = null;

            try
            {
                await context.RunStepAsync(
                    "add-source",
                    "Add source with FaceRecognition enabled",
                    async () =>
                    {
                        source = await sourceAppService.Value.CreateSourceAsync(
                            BuildCreateSourceInput(sourceDirectory, imagePath, modelDefinition));
                        SelfTestContext.Assert(source is not null, "FaceRecognition source was not created.");
                    });

                // Starts empty so the search step's lambda has a definitely assigned value; it is
                // replaced once polling finds faces.
                FaceObservation[] faces = [];
                await context.RunStepAsync(
                    "wait-faces",
                    "Wait for face observations",
                    async () =>
                    {
                        // Polls the faces endpoint until it returns at least one observation,
                        // treating a null body as an empty array; the wait is bounded by
                        // WaitUntilAsync.
                        faces = await WaitUntilAsync(
                            async () => await httpClient.GetFromJsonAsync<FaceObservation[]>(
                                new Uri(baseAddress, "api/app/face-recognition/faces"),
                                jsonOptions) ?? [],
                            found => found.Length != 0,
                            "未在预期时间内检测到任何 FaceObservation。");
                    });

                SearchTreeResult? searchResult = null;
                await context.RunStepAsync(
                    "search-tree",
                    "Search files by detected face",
                    async () =>
                    {
                        // Searches by the first detected face as a visual subject; the first page
                        // of 10 items must contain the copied image.
                        var input = new SearchTreeInput
                        {
                            Query = new SearchQuery
                            {
                                Kind = SearchQueryKind.VisualSubject,
                                VisualSubject = new VisualSubjectReference
                                {
                                    Id = faces[0].Id,
                                    Kind = VisualSubjectKind.Face,
                                    DisplayName = faces[0].DisplayName ?? faces[0].Id,
                                },
                            },
                            Pagination = new PaginationInput { SkipCount = 0, TakeCount = 10 },
                        };

                        using var response = await httpClient.PostAsJsonAsync(
                            new Uri(baseAddress, "api/Search/SearchTree"),
                            input,
                            jsonOptions);
                        // A non-success status throws here, before any attempt to parse the body.
                        response.EnsureSuccessStatusCode();
                        searchResult = await response.Content.ReadFromJsonAsync<SearchTreeResult>(jsonOptions);
                        // Paths are compared case-insensitively, so a result whose path differs
                        // from imagePath only in letter case still passes.
                        SelfTestContext.Assert(
                            searchResult is not null
                                && searchResult.Items.Any(item => string.Equals(item.FullPath, imagePath, StringComparison.OrdinalIgnoreCase)),
                            "SearchTreeAsync did not return '" + imagePath + "'.");
                    });

                await context.RunStepAsync(
                    "file-visual-subjects",
                    "Read file visual subject summary",
                    async () =>
                    {
                        // Relies on the search step having set searchResult and found the image;
                        // First throws if no item matches imagePath.
                        var fileId = searchResult!.Items
                            .First(item => string.Equals(item.FullPath, imagePath, StringComparison.OrdinalIgnoreCase))
                            .Id;
                        // The file Id is escaped because it forms a single URL path segment.
                        var summary = await httpClient.GetFromJsonAsync<FileVisualSubjects>(
                            new Uri(baseAddress, "api/app/face-recognition/file-visual-subjects/" + Uri.EscapeDataString(fileId)),
                            jsonOptions);
                        var subjects = summary?.Faces;
                        SelfTestContext.Assert(
                            subjects is not null && subjects.Length > 0,
                            "GetFileVisualSubjects did not return face observations.");
                    });
            }
            finally
            {
                // Removal runs whether or not a step failed, but a removal error is only reported
                // as a warning and does not propagate.
                if (source is not null)
                {
                    try
                    {
                        await sourceController.Value.RemoveSource(new RemoveSourceInput { Id = source.Id });
                    }
                    catch (Exception ex)
                    {
                        context.Warn("Face self-test cleanup warning: " + ex.Message);
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Builds a local source limited to visual indexing, with face detection enabled at a 0.55
        /// threshold. The file filter admits only the test image's extension, for example ".jpg"
        /// for photo.jpg.
        /// </summary>
        private static CreateSourceInput BuildCreateSourceInput(
            string directory,
            string imagePath,
            ModelDefinition modelDefinition)
        {
            return new CreateSourceInput
            {
                SourceInfo = new LocalSourceInfo
                {
                    Directory = directory,
                    IndexType = SourceIndexType.Visual,
                    IndexingOptions = new IndexingOptions(IndexingScope.Visual, IndexingPhase.Visual),
                    ContentResolveOptions = new ContentResolveOptions
                    {
                        StripEmptyLines = true,
                        FaceRecognition = new FaceRecognitionOptions
                        {
                            Enabled = true,
                            DetectionThreshold = 0.55f,
                            ModelTypes = [new ModelTypeReference(modelDefinition.Extension, modelDefinition.ModelType)],
                        },
                    },
                },
                CustomFileFilter = new FileFilter
                {
                    IncludeExtensions = [Path.GetExtension(imagePath)],
                },
            };
        }

        /// <summary>
        /// Calls probe up to 60 times and waits one second after each miss. If the predicate first
        /// holds on the third probe, the value returns after about two seconds. If it never holds,
        /// 60 probes and 60 delays run, roughly a minute, and then TimeoutException is thrown with
        /// timeoutMessage. Exceptions thrown by probe are not caught and end the wait at once.
        /// </summary>
        private static async Task<T> WaitUntilAsync<T>(
            Func<Task<T>> probe,
            Func<T, bool> predicate,
            string timeoutMessage)
        {
            for (var attempt = 0; attempt < 60; attempt++)
            {
                var value = await probe();
                if (predicate(value))
                {
                    return value;
                }

                await Task.Delay(1000);
            }

            throw new TimeoutException(timeoutMessage);
        }

        #endregion Private Methods

        #region Private Classes

        /// <summary>
        /// Minimal DTOs mirroring only the JSON fields this suite reads from the face-recognition
        /// and search endpoints.
        /// </summary>
        private sealed class ModelDefinition
        {
            public string Extension { get; set; } = string.Empty;

            public string ModelType { get; set; } = string.Empty;

            public string? DisplayName { get; set; }
        }

        private sealed class FaceObservation
        {
            public string Id { get; set; } = string.Empty;

            public string? DisplayName { get; set; }
        }

        private sealed class SearchTreeResult
        {
            /// <summary>
            /// Defaults to an empty list, so the Any and First calls on Items work when the
            /// response has no items field.
            /// </summary>
            public List<SearchTreeItem> Items { get; set; } = new List<SearchTreeItem>();
        }

        private sealed class SearchTreeItem
        {
            public string Id { get; set; } = string.Empty;

            public string? FullPath { get; set; }
        }

        private sealed class FileVisualSubjects
        {
            /// <summary>
            /// Defaults to empty, so a response without faces fails the Length check rather than
            /// producing a null array.
            /// </summary>
            public VisualSubject[] Faces { get; set; } = Array.Empty<VisualSubject>();
        }

        private sealed class VisualSubject
        {
            public string Id { get; set; } = string.Empty;
        }

        #endregion Private Classes
    }
}
