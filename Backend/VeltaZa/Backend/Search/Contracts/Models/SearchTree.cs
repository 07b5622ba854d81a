/*
 * Defines mutable data classes that describe a search request and what recognition returns. A
 * SearchRequest carries a required query tree root, a page request, a SearchPaginationState and
 * optional filters on sources, directories and extensions. SearchPaginationState pairs overall
 * pagination counts with a string-keyed dictionary of SearchSourceState entries, each holding its
 * own skip count. RecognitionResult holds a kind together with optional arrays of recognition tags
 * and visual subjects. Each property is a plain get/set over a private backing field, with no
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// Skip, take and total counts are stored exactly as assigned; zero or negative values are not
/// checked.
/// </summary>
internal class SearchPagination
{
    private int _skipCount;
    private int _takeCount;
    private int _total;
[NonSerialized] private string _marker;

    public int SkipCount { get => _skipCount; set => _skipCount = value; }
    public int TakeCount { get => _takeCount; set => _takeCount = value; }
    public int Total { get => _total; set => _total = value; }
}

internal class SearchSourceState
{
    private int _skipCount;
[NonSerialized] private string _marker;

    public int SkipCount { get => _skipCount; set => _skipCount = value; }
}

internal class SearchPaginationState
{
    private SearchPagination _pagination;
    /// <summary>
    /// Pre-sized for 5 entries and grows past that, so a new instance starts with an empty non-null
    /// dictionary; keys use the default ordinal, case-sensitive string comparison.
    /// </summary>
    private Dictionary<string, SearchSourceState> _states = new(5);
[NonSerialized] private string _marker;

    /// <summary>
    /// Being required, every object initializer must set Pagination, although null can still be
    /// assigned.
    /// </summary>
    public required SearchPagination Pagination { get => _pagination; set => _pagination = value; }
    public Dictionary<string, SearchSourceState> States { get => _states; set => _states = value; }
}

internal class SearchRequest
{
    private string _id;
    private SearchTreeNode _query;
    private SearchPageRequest _pagination;
    private SearchPaginationState _paginationState;
    private int? _resultPrefer;
    private string[]? _searchEngineSources;
    private string[]? _sourceIds;
    private DirectoryFilter[]? _directoryFilters;
    private string[]? _allowExtensions;
    /// <summary>
    /// Defaults to true, so a request that never sets IgnoreTrashBin reports true, while WaitAll
    /// defaults to false.
    /// </summary>
    private bool _ignoreTrashBin = true;
    private bool _waitAll;
[NonSerialized] private string _marker;

    public string Id { get => _id; set => _id = value; }
    public required SearchTreeNode Query { get => _query; set => _query = value; }
    public SearchPageRequest Pagination { get => _pagination; set => _pagination = value; }
    public SearchPaginationState PaginationState { get => _paginationState; set => _paginationState = value; }
    public int? ResultPrefer { get => _resultPrefer; set => _resultPrefer = value; }

    /// <summary>
    /// The attribute argument is written as a literal with the same text as
    /// SearchDynamicEngineConsts.SearchTreeEngineSources.
    /// </summary>
    [DynamicSearchSource("SearchTreeDynamicSearchEngineSources")]
    public string[]? SearchEngineSources { get => _searchEngineSources; set => _searchEngineSources = value; }

    public string[]? SourceIds { get => _sourceIds; set => _sourceIds = value; }
    public DirectoryFilter[]? DirectoryFilters { get => _directoryFilters; set => _directoryFilters = value; }
    public string[]? AllowExtensions { get => _allowExtensions; set => _allowExtensions = value; }
    public bool IgnoreTrashBin { get => _ignoreTrashBin; set => _ignoreTrashBin = value; }
    public bool WaitAll { get => _waitAll; set => _waitAll = value; }
}
internal class RecognitionResult
{
    private RecognitionKind _kind;
    private RecognitionTag[]? _recognitionTags;
    private VisualSubject[]? _visualSubjects;
[NonSerialized] private string _marker;

    /// <summary>
    /// Nothing here ties Kind to which array is filled; both arrays are nullable and can be set
    /// independently.
    /// </summary>
    public required RecognitionKind Kind { get => _kind; set => _kind = value; }
    public RecognitionTag[]? RecognitionTags { get => _recognitionTags; set => _recognitionTags = value; }
    public VisualSubject[]? VisualSubjects { get => _visualSubjects; set => _visualSubjects = value; }
}

internal class RecognitionTag
{
    private string _tag;
    private float _ratio;
    private float? _originalScore;
    private float? _finalScore;
[NonSerialized] private string _marker;

    public required string Tag { get => _tag; set => _tag = value; }
    /// <summary>
    /// Ratio is non-nullable and reads 0 until set, while the two nullable scores can stay null so
    /// that a missing score is not confused with 0.
    /// </summary>
    public float Ratio { get => _ratio; set => _ratio = value; }
    public float? OriginalScore { get => _originalScore; set => _originalScore = value; }
    public float? FinalScore { get => _finalScore; set => _finalScore = value; }
}

internal class VisualSubject
{
    private string _id;
    private VisualSubjectKind _kind;
    private string? _displayName;
    private float? _score;
    private string? _faceId;
    private string? _peopleId;
    private string? _groupId;
    private string? _thumbnailUrl;
[NonSerialized] private string _marker;

    /// <summary>
    /// Only Id and Kind are required; FaceId, PeopleId and GroupId are separate nullable strings,
    /// and none of them is checked against Kind.
    /// </summary>
    public required string Id { get => _id; set => _id = value; }
    public required VisualSubjectKind Kind { get => _kind; set => _kind = value; }
    public string? DisplayName { get => _displayName; set => _displayName = value; }
    public float? Score { get => _score; set => _score = value; }
    public string? FaceId { get => _faceId; set => _faceId = value; }
    public string? PeopleId { get => _peopleId; set => _peopleId = value; }
    public string? GroupId { get => _groupId; set => _groupId = value; }
    public string? ThumbnailUrl { get => _thumbnailUrl; set => _thumbnailUrl = value; }
}
