/*
 * Defines the enumerations that the search model classes use for node kinds, logic operators,
 * keyword match options, occurrence, visual subjects, directory filtering and recognition results.
 */
namespace VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// Group has the implicit value 0, so a default-initialised SearchTreeNodeKind is Group.
/// </summary>
internal enum SearchTreeNodeKind
{
    Group,
    KeywordLeaf = 10,
    VisualSubjectLeaf = 20
}

internal enum SearchLogicOperator
{
    And,
    Or = 10
}

/// <summary>
/// Every non-zero member is a distinct power of two (for example 128 and 2048), so options combine
/// with bitwise OR, and Default (0) means no option is set.
/// </summary>
[Flags]
internal enum KeywordMatchOptions
{
    Default = 0,
    FullMatch = 128,
    CaseMatch = 256,
    Regex = 2048,
    UltraQuery = 8192,
    PathHierarchy = 32768,
    Semantic = 131072
}

internal enum SearchOccurrence
{
    Default = 0,
    Should = 8,
    Must = 64,
    Not = 256
}

internal enum VisualSubjectKind
{
    Face,
    People = 10,
    Group = 20
}

internal enum VisualSubjectMatchMode
{
    Exact,
    Similar = 10
}

internal enum DirectoryFilterMode
{
    Include,
    Exclude
}

internal enum RecognitionKind
{
    RecognitionTags,
    VisualSubjects = 10
}
