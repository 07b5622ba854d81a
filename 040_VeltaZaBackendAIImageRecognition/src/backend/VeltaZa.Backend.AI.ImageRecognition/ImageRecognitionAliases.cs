// Names the image recognition app service (040) uses for the classes that hold them.
global using EmbeddingModel = VeltaZa.AI.ImageRecognition.ImageRecognitionModelOptions;
global using ImageTaggerDefinition = VeltaZa.AI.ImageRecognition.ImagePredictorInfo;
global using IOFormFile = Microsoft.AspNetCore.Http.IFormFile;
