using VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A search tree's keyword leaf as the search by image tag (IImageRecognitionSearch) takes it: what the search is kept to,
/// and how many files the leaf may bring.
/// </summary>
internal record SearchTreeTagRequest(SearchRequestOptions Request, int MaxLeafTakeCount) : ISearchRequest;
