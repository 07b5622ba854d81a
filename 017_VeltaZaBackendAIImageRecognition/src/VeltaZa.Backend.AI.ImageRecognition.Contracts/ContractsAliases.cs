// Names the recognition tag document part (GeneratedContracts.cs) uses for the file resolve classes of 041 and the predicted tag of 040.
global using gh_eval_hs = VeltaZa.Backend.IFileResolveMetadataPayload;
global using gh_eval_ht = VeltaZa.Backend.IIndexDocumentPart;
global using gh_eval_hv = VeltaZa.Backend.FileResolveMetadata;
global using gh_eval_e7 = VeltaZa.AI.ImageRecognition.ImageTag;
