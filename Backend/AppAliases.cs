// Names the app layer's callers (010, 033) use for classes that stand elsewhere under their readable names.
// 033 RequestLanguageResolver: the localization matcher and culture evaluator of 042 (Globalization/Loader.Eval.cs).
// Self-test (J8): the runner SelfTestRunner, its run/scenario/step records and states, the hub's publisher, the target factory.
// The source/search suite SourceSearchSelfTestSuite: its search result's paging (Pagination, as PaginatedResult takes it with the total)
// the file items its predicates take and the source it removes (003 FileSystemSourceController).
// The face suite (SelfTests/FaceRecognitionSelfTestSuite.cs, another generation): its test, context, the source controller
// and what it removes, the content options of its source, its search's subject kind and page.
global using SelfTestDefinition = VeltaZa.Backend.App.Modules.SelfTest.SelfTestScenarioInfo;
global using SelfTestContext = VeltaZaSelfTest.SelfTestScenarioContext;
global using ISourceController = VeltaZa.FileSystem.IFileSystemSourceAppService;
global using RemoveSourceInput = VeltaZa.Backend.FileSystem.Domain.Model.Destination.RemoveSourceDto;
global using ContentResolveOptions = Priravio.Ddd.AppService.ContentResolveOptions;
global using FaceRecognitionOptions = VeltaZa.Backend.Startup.Options.FaceRecognitionOptions;
global using ModelTypeReference = Priravio.Ddd.AppService.ImageClassificationType;
global using VisualSubjectKind = VeltaZa.Backend.Search.Contracts.Models.VisualSubjectKind;
global using PaginationInput = Priravio.Collections.Pagination.PaginationBase;
// The source it adds (ISourceAppService.CreateSourceAsync, served by FileSystemSourceAppService): its file filter and the answer.
global using FileFilter = VeltaZa.Backend.FileSystem.Domain.Filter;
global using SourceDto = global::SearchSourceDto;
// The readable copies (VeltaZaSelfTest context, VeltaZa.Backend.Services app service) name the same classes otherwise.
global using SelfTestScenario = VeltaZa.Backend.App.Modules.SelfTest.SelfTestScenarioInfo;
global using SelfTestStepProgress = VeltaZa.Backend.App.Modules.SelfTest.SelfTestStepInfo;
global using SelfTestStepStatus = VeltaZa.Backend.App.Modules.SelfTest.SelfTestStepStatus;
global using SelfTestPhaseStatus = VeltaZa.Backend.App.Modules.SelfTest.SelfTestScenarioStatus;
global using SelfTestProgressEvent = VeltaZa.Backend.App.AppHost.Api.Eval.EvalRunEvent;
global using SelfTestRunRequest = VeltaZa.Backend.App.Modules.SelfTest.SelfTestRunRequest;
global using SelfTestRunResult = VeltaZa.Backend.App.AppHost.Api.Eval.EvalRunSummary;
global using SelfTestScenarioResult = VeltaZa.Backend.App.AppHost.Api.Eval.EvalRunDetail;
global using SelfTestMode = VeltaZa.Backend.App.Modules.SelfTest.SelfTestRunMode;
// The self-test target factory reads the back end's URLs from the profile's startup setting (Startup:Backend:Urls).
global using HostingOptions = VeltaZa.Backend.Startup.StartupOption;
