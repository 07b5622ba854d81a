// Names the image recognition app service (040) uses for the classes that hold them.
global using EmbeddingModel = VeltaZa.AI.ImageRecognition.ImageRecognitionModelOptions;
global using ImageTaggerDefinition = VeltaZa.AI.ImageRecognition.ImagePredictorInfo;
global using IOFormFile = Microsoft.AspNetCore.Http.IFormFile;
// The tagging while indexing (BehavioralResolveProvider): a model a source tags with, and a predicted tag.
global using ImageModelType = VeltaZa.AI.TagModel;
global using ImageTag = VeltaZa.AI.ImageRecognition.ImageTag;
global using IMetadataOwner = VeltaZa.FileSystem.Contracts.IHasMetadata;
