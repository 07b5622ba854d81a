// Names the image recognition app service (040) uses for the classes that hold them.
global using EmbeddingModel = VeltaZa.AI.ImageRecognition.ImageRecognitionModelOptions;
global using ImageTaggerDefinition = VeltaZa.AI.ImageRecognition.ImagePredictorInfo;
// The image taggers' registry (040): the app service's tagger manager, and the pool's factory (ImageRecognitionPredictorHost, ImageTagFinder).
global using ImageTaggerPluginManager = VeltaZa.AI.ImageRecognition.ImageRecognitionPredictorRegistry;
global using IOFormFile = Microsoft.AspNetCore.Http.IFormFile;
// The tagging while indexing (BehavioralResolveProvider): a model a source tags with, and a predicted tag.
global using ImageModelType = VeltaZa.AI.TagModel;
global using ImageTag = VeltaZa.AI.ImageRecognition.ImageTag;
global using IMetadataOwner = VeltaZa.FileSystem.Contracts.IHasMetadata;
// A file's predicted tags in its resolve metadata are 017's recognition tags document part, whose words the search engine core cuts.
global using BehaviorTagData = VeltaZa.Backend.AI.ImageRecognition.Contracts.RecognitionTags;
global using IBehaviorService = SearchEngineCore;
// The search by image tag (ImageRecognitionSearch): the search's condition and page, the file of an index document, and why it matched.
global using SearchCondition = VeltaZa.Backend.FileSystem.Search.Argument.PagedQuery;
global using PaginationDescriptor = Priravio.Collections.Pagination.Pagination;
global using FileEntry = VeltaZa.FileItem;
global using Evidence = VeltaZa.SearchEvidence;
global using EvidenceKind = VeltaZa.SearchEvidenceKind;
global using RecognitionInfo = VeltaZa.SearchEvidenceTag;
global using BoolSearchCondition = VeltaZa.FileSystem.Searching.BoolSearchCondition;
global using SearchTextGroup = VeltaZa.FileSystem.Searching.SearchTextGroup;
global using SearchTextItem = VeltaZa.FileSystem.Searching.SearchTextItem;
global using SearchEngineSource = VeltaZa.FileSystem.Searching.SearchEngineSource;
global using ResultPrefer = VeltaZa.FileSystem.Searching.ResultPrefer;
// The tags the taggers give (ImageTagFinder), and the search context it reads the sources of.
global using gh_eval_arm = VeltaZa.Backend.FileSystem.gh_eval_arm;
