/*
 * Decides how a search tree of groups and leaves can be run and turns flat keyword sets into a
 * file search request. The TryGet and TrySplit helpers detect tree shapes the caller can handle
 * directly, and Classify with HasIncompatibleAndGroup flags And groups whose items need different
 * handling. Source resolution joins the configured engine sources with those the query needs, and
 * the Ensure methods use that result to reject unsupported leaves by throwing an
 * InvalidOperationException passed through ErrorTracking.Capture. CreateSearchRequest, MergeResult
 * and Combine then build requests, join results and rebuild nodes; every member is static and no
 * state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.Backend.Search.Engine2;
using DirectoryFilter = VeltaZa.Backend.Search.Engine2.DirectoryFilter;
using DirectoryFilterBehavior = VeltaZa.Backend.Search.Contracts.Models.DirectoryFilterMode;
using PaginationResult = Priravio.Collections.Pagination.Pagination;
using QueryOccur = VeltaZa.Backend.Search.Contracts.Models.SearchOccurrence;
using RecognitionTag = VeltaZa.RecognitionTag;
using ResultPreference = VeltaZa.FileSystem.Searching.ResultPrefer;
using SearchModes = VeltaZa.Backend.Search.Contracts.Models.KeywordMatchOptions;
using SearchTreeDirectoryFilter = VeltaZa.Backend.Search.Contracts.Models.DirectoryFilter;
using SearchTreeOperator = VeltaZa.Backend.Search.Contracts.Models.SearchLogicOperator;
using SearchTreePaginationState = VeltaZa.Backend.Search.Contracts.Models.SearchPaginationState;
using VisualSubjectSearchMode = VeltaZa.Backend.Search.Contracts.Models.VisualSubjectMatchMode;

static partial class SearchTreeQueries {
	
	/// <summary>
	/// Succeeds for a lone keyword leaf, with the operator left at And, or for a group whose every
	/// item is a keyword leaf with a keyword. A nested group, a visual subject item or a null
	/// keyword makes it fail. Both outputs are set before any return, so a false result still
	/// leaves And and an empty array.
	/// </summary>
	public static bool TryGetKeywords(SearchTreeNode node, out SearchTreeOperator searchOperator, out SearchTreeKeyword[] keywords) {
		searchOperator = SearchTreeOperator.And;
		keywords = Array.Empty<SearchTreeKeyword>();
		// Unwrapping only goes down through single children that are themselves groups, so a group
		// holding one keyword leaf stops here and is handled by the group branch, which returns
		// that keyword with the group's operator.
		node = UnwrapNestedGroups(node);
		if(node.Kind == SearchTreeNodeKind.KeywordLeaf && node.Keyword != null) {
			keywords = new SearchTreeKeyword[] {
				node.Keyword
			};
			return true;
		}
		if(node.Kind != SearchTreeNodeKind.Group) {
			return false;
		}
		SearchTreeNode[] items = node.Items;
		if(items == null || items.Length == 0) {
			return false;
		}
		// For example, a group of [keyword "a", visual subject] fails here, and the caller must
		// handle the mixed tree some other way.
		if(items.Any(x => x.Kind != SearchTreeNodeKind.KeywordLeaf || x.Keyword == null)) {
			return false;
		}
		searchOperator = node.Operator;
		keywords = items.Select(x => x.Keyword).ToArray();
		return true;
	}
	
	/// <summary>
	/// Succeeds only if each extracted keyword names exactly one field, and that field is
	/// RecognitionTags.
	/// </summary>
	public static bool TryGetRecognitionTagKeywords(SearchTreeNode node, out SearchTreeOperator searchOperator, out SearchTreeKeyword[] keywords) {
		if(!TryGetKeywords(node, out searchOperator, out keywords)) {
			return false;
		}
		if(keywords.Length == 0) {
			return false;
		}
		return keywords.All(IsRecognitionTagsKeyword);
	}
	
	/// <summary>
	/// Splits a flat And group into its keywords and its non-keyword items, and succeeds only when
	/// both parts are non-empty. And[cat, visual subject X] gives [cat] and [X] with true, while
	/// And[a, b] leaves no other items and returns false. A keyword leaf with a null keyword ends
	/// up in neither list.
	/// </summary>
	public static bool TrySplitAndGroup(SearchTreeNode node, out SearchTreeKeyword[] keywords, out SearchTreeNode[] otherItems) {
		keywords = Array.Empty<SearchTreeKeyword>();
		otherItems = Array.Empty<SearchTreeNode>();
		if(node == null || node.Kind != SearchTreeNodeKind.Group || node.Operator != SearchTreeOperator.And) {
			return false;
		}
		SearchTreeNode[] items = node.Items;
		if(items == null || items.Length == 0) {
			return false;
		}
		if(items.Any(x => x.Kind == SearchTreeNodeKind.Group)) {
			return false;
		}
		keywords = items.Where(x => x.Kind == SearchTreeNodeKind.KeywordLeaf && x.Keyword != null).Select(x => x.Keyword).ToArray();
		otherItems = items.Where(x => x.Kind != SearchTreeNodeKind.KeywordLeaf).ToArray();
		if(keywords.Length == 0) {
			return false;
		}
		return otherItems.Length != 0;
	}
	
	/// <summary>
	/// Stops at null, at a non-group, or at a group with zero items, several items, or a single
	/// child that is not a group.
	/// </summary>
	static SearchTreeNode UnwrapNestedGroups(SearchTreeNode node) {
		while(node != null && node.Kind == SearchTreeNodeKind.Group) {
			SearchTreeNode[] items = node.Items;
			if(items == null || items.Length != 1 || items[0].Kind != SearchTreeNodeKind.Group) {
				break;
			}
			node = items[0];
		}
		return node;
	}
	
	/// <summary>
	/// Only keyword leaves are checked and null keywords are skipped. The first keyword naming any
	/// field outside RecognitionTags, Name, Path and Content throws.
	/// </summary>
	public static void EnsureSupportedLeaves(SearchTreeNode node) {
		foreach(SearchTreeNode leaf in node.EnumerateLeaves().Where(x => x.Kind == SearchTreeNodeKind.KeywordLeaf)) {
			SearchTreeKeyword keyword = leaf.Keyword;
			if(keyword == null) {
				continue;
			}
			if(keyword.FieldNames.Any(x => !IsSupportedFieldName(x))) {
				throw ErrorTracking.Capture<InvalidOperationException>(new InvalidOperationException("当前结构化搜索仅支持图片标签、文件名、文件内容与影像主体叶子项"));
			}
		}
	}
	
	/// <summary>
	/// Sources are resolved once and then checked against each leaf. Resolution ORs in Semantic
	/// whenever the query needs it and the configured set is non-default, so the Semantic checks
	/// matter mostly when no configured name parses. Lexical and Simple come only from the
	/// configuration.
	/// </summary>
	public static void EnsureSourcesSupportQuery(SearchTreeQueryInput input) {
		SearchEngineSources sources = ResolveSearchEngineSources(input);
		foreach(SearchTreeNode leaf in input.Query.EnumerateLeaves()) {
			if(leaf.Kind == SearchTreeNodeKind.KeywordLeaf && leaf.Keyword != null) {
				EnsureSourcesSupport(leaf.Keyword, sources);
			} else if(leaf.Kind == SearchTreeNodeKind.VisualSubjectLeaf && leaf.VisualSubject != null) {
				EnsureSourcesSupport(leaf.VisualSubject, sources);
			}
		}
	}
	
	public static SearchEngineSources GetSearchEngineSources(SearchTreeQueryInput input) {
		return ResolveSearchEngineSources(input);
	}
	
	public static SearchEngineSources ParseConfiguredSources(SearchTreeQueryInput input) {
		return SearchEngineSourceFlags.Parse(input.SearchEngineSources);
	}
	
	/// <summary>
	/// For example, configured Lexical with a semantic keyword in the query gives Lexical|Semantic.
	/// A configuration that parses to default stays default, and the query's needs are not added.
	/// </summary>
	public static SearchEngineSources ResolveSearchEngineSources(SearchTreeQueryInput input) {
		SearchEngineSources sources = ParseConfiguredSources(input);
		if(sources == default) {
			return default;
		}
		return sources | GetRequiredSources(input.Query);
	}
	
	public static bool UsesLexical(SearchTreeQueryInput input) {
		return SearchEngineSourceFlags.Has(ResolveSearchEngineSources(input), SearchEngineSources.Lexical);
	}
	
	public static bool UsesSimple(SearchTreeQueryInput input) {
		return SearchEngineSourceFlags.Has(ResolveSearchEngineSources(input), SearchEngineSources.Simple);
	}
	
	public static bool UsesSemantic(SearchTreeQueryInput input) {
		return SearchEngineSourceFlags.Has(ResolveSearchEngineSources(input), SearchEngineSources.Semantic);
	}
	
	/// <summary>
	/// Each name is parsed separately with the case-sensitive Enum.TryParse. Names that fail are
	/// dropped and duplicates are removed in first-seen order, so ["Lexical","bogus","Lexical"]
	/// gives [Lexical]. Unlike ResolveSearchEngineSources, this list holds configured names only
	/// and adds nothing the query needs. It returns null when no names are given or none parse.
	/// </summary>
	public static SearchEngineSources[] GetSearchEngineSourceList(SearchTreeQueryInput input) {
		string[] names = input.SearchEngineSources;
		if(names == null || names.Length == 0) {
			return null;
		}
		SearchEngineSources[] sources = names
			.Select(x => Enum.TryParse<SearchEngineSources>(x, out SearchEngineSources source) ? source : (SearchEngineSources?)null)
			.Where(x => x.HasValue)
			.Select(x => x.Value)
			.Distinct()
			.ToArray();
		if(sources.Length == 0) {
			return null;
		}
		return sources;
	}
	
	/// <summary>
	/// A keyword in Semantic mode needs only Semantic. Any other keyword passes with Lexical, or
	/// else needs Simple together with a field set that the simple engine supports.
	/// </summary>
	static void EnsureSourcesSupport(SearchTreeKeyword keyword, SearchEngineSources sources) {
		if(FlagsHelper.Has<SearchModes>(keyword.SearchMode, SearchModes.Semantic)) {
			if(!SearchEngineSourceFlags.Has(sources, SearchEngineSources.Semantic)) {
				ThrowInvalidQuery("当前 SearchTree 查询包含语义关键词，但 searchEngineSources 未启用 Semantic");
			}
			return;
		}
		if(SearchEngineSourceFlags.Has(sources, SearchEngineSources.Lexical)) {
			return;
		}
		if(!SearchEngineSourceFlags.Has(sources, SearchEngineSources.Simple) || !IsSimpleSearchable(keyword)) {
			ThrowInvalidQuery("当前 SearchTree 查询包含词法关键词，但 searchEngineSources 未启用可用的 Lexical 或 Simple");
		}
	}
	
	/// <summary>
	/// Exact subjects need Lexical, and any other mode, Similar included, needs Semantic.
	/// </summary>
	static void EnsureSourcesSupport(SearchTreeVisualSubject subject, SearchEngineSources sources) {
		if(subject.SearchMode == VisualSubjectSearchMode.Exact) {
			if(!SearchEngineSourceFlags.Has(sources, SearchEngineSources.Lexical)) {
				ThrowInvalidQuery("当前 SearchTree 精确影像主体查询需要 Lexical，Simple/NTFS 无法应用 Lucene 过滤器");
			}
			return;
		}
		if(!SearchEngineSourceFlags.Has(sources, SearchEngineSources.Semantic)) {
			ThrowInvalidQuery("当前 SearchTree 相似影像主体查询需要 Semantic");
		}
	}
	
	static bool IsSimpleSearchable(SearchTreeKeyword keyword) {
		return SearchFieldSets.IsSupportedBySimpleEngine(SearchFieldSets.FromNames(keyword.FieldNames));
	}
	
	/// <summary>
	/// The only source ever added is Semantic, required by semantic keywords or by Similar visual
	/// subjects.
	/// </summary>
	static SearchEngineSources GetRequiredSources(SearchTreeNode node) {
		SearchEngineSources required = default;
		foreach(SearchTreeNode leaf in node.EnumerateLeaves()) {
			if(leaf.Kind == SearchTreeNodeKind.KeywordLeaf && leaf.Keyword != null) {
				if(FlagsHelper.Has<SearchModes>(leaf.Keyword.SearchMode, SearchModes.Semantic)) {
					required |= SearchEngineSources.Semantic;
				}
			} else if(leaf.Kind == SearchTreeNodeKind.VisualSubjectLeaf && leaf.VisualSubject != null) {
				if(leaf.VisualSubject.SearchMode == VisualSubjectSearchMode.Similar) {
					required |= SearchEngineSources.Semantic;
				}
			}
		}
		return required;
	}
	
	static void ThrowInvalidQuery(string message) {
		throw ErrorTracking.Capture<InvalidOperationException>(new InvalidOperationException(message));
	}
	
	/// <summary>
	/// In an And group with more than one item, each item is classified. Two or more distinct
	/// categories are incompatible unless they are exactly LexicalKeywords and ExactVisualSubjects
	/// and CanCombineLexicalAndVisualSubjects accepts the node. For example, And[lexical keyword,
	/// semantic RecognitionTags keyword] returns true. Compatible groups, other groups and And
	/// groups with one item still recurse into their children.
	/// </summary>
	public static bool HasIncompatibleAndGroup(SearchTreeNode node) {
		if(node != null && node.Kind == SearchTreeNodeKind.Group && node.Operator == SearchTreeOperator.And && node.Items != null && node.Items.Length > 1) {
			SearchTreeNode[] items = node.Items;
			SearchTreeLeafCategory[] categories = items.Select(Classify).Distinct().ToArray();
			if(categories.Length > 1) {
				if(categories.Length != 2
					|| !categories.Contains(SearchTreeLeafCategory.LexicalKeywords)
					|| !categories.Contains(SearchTreeLeafCategory.ExactVisualSubjects)
					|| !SearchTreeCombination.CanCombineLexicalAndVisualSubjects(node)) {
					return true;
				}
			}
			return items.Any(HasIncompatibleAndGroup);
		}
		SearchTreeNode[] children = node.Items;
		if(children == null) {
			return false;
		}
		return children.Any(HasIncompatibleAndGroup);
	}
	
	/// <summary>
	/// One QueryText is built for each keyword. The group operator only affects occurrence when
	/// applyOperator is set and there is more than one keyword.
	/// </summary>
	public static FileSearchRequest CreateSearchRequest(SearchTreeQueryInput input, SearchTreeKeyword[] keywords, SearchTreeOperator searchOperator, bool applyOperator) {
		QueryText[] queryTexts = keywords.Select(keyword => new QueryText(keyword.Text, keyword.FieldNames, keyword.SearchMode, ResolveOccur(keyword, searchOperator, applyOperator && keywords.Length > 1))).ToArray();
		FileSearchInput searchInput = new FileSearchInput {
			Id = input.Id,
			QueryTextGroup = new QueryTextGroup(queryTexts),
			SearchEngineSources = GetSearchEngineSourceList(input),
			PaginationState = ConvertPaginationState(input.PaginationState)
		};
        // A null ResultPrefer becomes zero before the enum cast.
        searchInput.ResultPrefer = (ResultPreference)(byte)input.ResultPrefer.GetValueOrDefault();
        searchInput.AllowExtensions = input.AllowExtensions;
        searchInput.DirectoryFilters = input.DirectoryFilters?.Select(ConvertDirectoryFilter).ToArray();
		searchInput.IgnoreTrashBin = input.IgnoreTrashBin;
		searchInput.WaitAll = true;
		// Missing pagination means skip 0 and take 20.
		return new FileSearchRequest(searchInput, new PaginationRequest(input.Pagination?.SkipCount ?? 0, input.Pagination?.TakeCount ?? 20, 1000));
	}
	
	/// <summary>
	/// Mutates and returns target. Missing excerpts are created from target's name, directory and
	/// path. Source recognition tags replace target's only when they are non-empty, scores add (1.5
	/// + 0.75 gives 2.25), and target keeps its own lexical document id when it has one.
	/// </summary>
	public static FileSearchResultItem MergeResult(FileSearchResultItem target, FileSearchResultItem source) {
		if(target.Excerpts == null) {
			target.Excerpts = new FileSearchExcerpts(target.Name, target.Directory, target.Path, null, default, null, null);
		}
		RecognitionTag[] recognitionTags = source.Excerpts?.RecognitionTags;
		if(recognitionTags != null && recognitionTags.Length > 0) {
			target.Excerpts.RecognitionTags = recognitionTags;
		}
		target.Excerpts.Evidences = SearchResultMerging.Merge(target.Excerpts.Evidences, source.Excerpts?.Evidences);
		target.From = SearchResultMerging.Merge(target.From, source.From);
		target.Score += source.Score;
		if(!target.LexicalDocumentId.HasValue) {
			target.LexicalDocumentId = source.LexicalDocumentId;
		}
		return target;
	}
	
	/// <summary>
	/// A single item is returned as is, without a wrapping group. Otherwise the same array becomes
	/// the items of a new group.
	/// </summary>
	public static SearchTreeNode Combine(SearchTreeNode[] items, SearchTreeOperator searchOperator = SearchTreeOperator.And) {
		if(items.Length == 1) {
			return items[0];
		}
		return new SearchTreeNode {
			Kind = SearchTreeNodeKind.Group,
			Operator = searchOperator,
			Items = items
		};
	}
	
	static bool IsRecognitionTagsKeyword(SearchTreeKeyword keyword) {
		if(keyword.FieldNames.Length != 1) {
			return false;
		}
		return string.Equals(keyword.FieldNames[0], "RecognitionTags", StringComparison.Ordinal);
	}
	
	static bool IsSupportedFieldName(string fieldName) {
		switch(fieldName) {
			case "RecognitionTags":
			case "Name":
			case "Path":
			case "Content":
				return true;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Classifies a node from all the leaves beneath it. Visual-only nodes are ExactVisualSubjects
	/// when all are Exact, and VisualSubjects otherwise. Keywords combined with subjects give
	/// Mixed. Keyword-only nodes are tested in order as all lexical, then all semantic on
	/// RecognitionTags alone, then all semantic on text fields. A lexical keyword next to a
	/// semantic one falls through to Mixed. A semantic keyword with no field names counts as
	/// SemanticText, because All on an empty list is true.
	/// </summary>
	static SearchTreeLeafCategory Classify(SearchTreeNode node) {
		SearchTreeNode[] leaves = node.EnumerateLeaves().ToArray();
		SearchTreeKeyword[] keywords = leaves.Where(x => x.Kind == SearchTreeNodeKind.KeywordLeaf && x.Keyword != null).Select(x => x.Keyword).ToArray();
		SearchTreeVisualSubject[] subjects = leaves.Where(x => x.Kind == SearchTreeNodeKind.VisualSubjectLeaf && x.VisualSubject != null).Select(x => x.VisualSubject).ToArray();
		if(keywords.Length == 0) {
			if(subjects.Length == 0) {
				return SearchTreeLeafCategory.Empty;
			}
			if(subjects.All(x => x.SearchMode == VisualSubjectSearchMode.Exact)) {
				return SearchTreeLeafCategory.ExactVisualSubjects;
			}
			return SearchTreeLeafCategory.VisualSubjects;
		}
		if(subjects.Length != 0) {
			return SearchTreeLeafCategory.Mixed;
		}
		if(keywords.All(x => !FlagsHelper.Has<SearchModes>(x.SearchMode, SearchModes.Semantic))) {
			return SearchTreeLeafCategory.LexicalKeywords;
		}
		if(keywords.All(x => FlagsHelper.Has<SearchModes>(x.SearchMode, SearchModes.Semantic) && IsRecognitionTagsKeyword(x))) {
			return SearchTreeLeafCategory.SemanticRecognitionTags;
		}
		if(keywords.All(x => FlagsHelper.Has<SearchModes>(x.SearchMode, SearchModes.Semantic) && x.FieldNames.All(IsTextField))) {
			return SearchTreeLeafCategory.SemanticText;
		}
		return SearchTreeLeafCategory.Mixed;
	}
	
	static bool IsTextField(string fieldName) {
		return fieldName == "Name" || fieldName == "Path" || fieldName == "Content";
	}
	
	/// <summary>
	/// A keyword's own non-default occurrence always wins. Otherwise And gives Must and any other
	/// operator gives Should, so two default keywords in an Or group each become Should. A single
	/// keyword keeps its own value, because the caller turns applyOperator off.
	/// </summary>
	static QueryOccur ResolveOccur(SearchTreeKeyword keyword, SearchTreeOperator searchOperator, bool applyOperator) {
		QueryOccur occur = keyword.Occur;
		if(!applyOperator || occur != default) {
			return occur;
		}
		if(searchOperator == SearchTreeOperator.And) {
			return QueryOccur.Must;
		}
		return QueryOccur.Should;
	}
	
	static DirectoryFilter ConvertDirectoryFilter(SearchTreeDirectoryFilter filter) {
		DirectoryFilter result = new DirectoryFilter();
		result.Directory = filter.Directory;
		// Any behavior other than Include maps to Exclude.
		result.FilterType = filter.Behavior != DirectoryFilterBehavior.Include ? DirectoryFilterType.Exclude : DirectoryFilterType.Include;
		result.SourceId = filter.SourceId;
		return result;
	}
	
	/// <summary>
	/// Per-source states keep only SkipCount and are keyed without regard to case, so two keys that
	/// differ only in case make ToDictionary throw. Missing States become an empty dictionary.
	/// </summary>
	static PaginationState ConvertPaginationState(SearchTreePaginationState state) {
		if(state == null) {
			return null;
		}
		PaginationState result = new PaginationState {
			Pagination = new PaginationResult(new PaginationRequest(state.Pagination.SkipCount, state.Pagination.TakeCount, 1000), state.Pagination.Total)
		};
		Dictionary<string, PaginationSourceState> states = state.States?.ToDictionary(x => x.Key, x => new PaginationSourceState {
			SkipCount = x.Value.SkipCount
		}, StringComparer.OrdinalIgnoreCase);
		result.States = states ?? new Dictionary<string, PaginationSourceState>(5);
		return result;
	}
}
