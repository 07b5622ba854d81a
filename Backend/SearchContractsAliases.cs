// Aliases of part 005: the Entries/Evaluation generation of the search contracts names the search tree's
// enums (Models/SearchEnums.cs) otherwise; the members it uses match (KeywordLeaf, VisualSubjectLeaf, Should).
global using SearchQueryNodeKind = VeltaZa.Backend.Search.Contracts.Models.SearchTreeNodeKind;
global using SearchQueryNodeOperator = VeltaZa.Backend.Search.Contracts.Models.SearchLogicOperator;
global using SearchOccur = VeltaZa.Backend.Search.Contracts.Models.SearchOccurrence;
global using SearchMode = VeltaZa.Backend.Search.Contracts.Models.KeywordMatchOptions;
global using SearchVisualSubjectKind = VeltaZa.Backend.Search.Contracts.Models.VisualSubjectKind;
global using SearchVisualMode = VeltaZa.Backend.Search.Contracts.Models.VisualSubjectMatchMode;
