/*
 * Writes search metadata into a response under fixed string keys. InitData chains SetData calls to
 * record a full-text query tree: keywords, tokens, serialized expression and group, parse errors,
 * elapsed time, completion, page state and group id. InitDataNewf records a smaller set for a
 * semantic query. It goes through SetItem, which writes directly into CustomItems, and it builds
 * the pagination state from the response itself. Both methods set IsFromCached to false.
 */
using Priravio.Core.Paging;
using VeltaZa.Backend.Search.Contracts.Entities;
using VeltaZa.Core.Extensions;

namespace VeltaZa.Backend.Api.Controllers;

internal static class SearchControllerExtensions
{
	/// <summary>
	/// keywords
	/// </summary>
	public const string QueryKeywords = "keywords";

	/// <summary>
	/// keyword tokens
	/// </summary>
	public const string QueryKeywordTokens = "keywordTokens";

	/// <summary>
	/// textExpression
	/// </summary>
	public const string KeywordExpression = "queryTextExpression";

	/// <summary>
	/// queryTextGroup
	/// </summary>
	public const string QueryTextGroup = "queryTextGroup";

	/// <summary>
	/// QueryStringErrors
	/// </summary>
	public const string QueryStringErrors = "QueryStringErrors";

	/// <summary>
	/// elapsedMilliseconds
	/// </summary>
	public const string ElapsedMilliseconds = "elapsedMilliseconds";

	/// <summary>
	/// isAllCompleted
	/// </summary>
	public const string IsAllCompleted = "isAllCompleted";

	/// <summary>
	/// isFromCached
	/// </summary>
	public const string IsFromCached = "isFromCached";

	/// <summary>
	/// suggests 
	/// </summary>
	public const string Suggests = "suggests";

	/// <summary>
	/// groupId 
	/// </summary>
	public const string GroupId = "groupId";

	/// <summary>
	/// Key of the tree entry that GetPageState puts in PageState.States.
	/// </summary>
	private const string StateKey = "searchtree";

	public static SearchV2Response<SearchResultItemDto> InitData(
		this SearchV2Response<SearchResultItemDto> response,
		FullTextQueryTree queryTree, SearchArgument input, string? groupId, long timeout, bool isCompleted,
		PageState pageState)
	{
		// Each SetData call returns the response, so the calls chain. groupId may be null and is
		// passed on as it is.
		return response
			.SetData(QueryKeywords, queryTree.KeywordExpression.KeywordList.Select(p => p.Text).ToArray())
			.SetData(QueryKeywordTokens, queryTree.KeywordExpression)
			.SetData(KeywordExpression, queryTree.QueryTextGroup.SerializeExpression())
			.SetData(QueryTextGroup, queryTree.QueryTextGroup.Serialize())
			.SetData(QueryStringErrors, queryTree.QueryStringErrors)
			.SetData(ElapsedMilliseconds, timeout)
			.SetData(IsAllCompleted, isCompleted)
			.SetData(IsFromCached, false)
			.SetData("test1", "test from search")
			.SetData("paginationState", pageState)
			.SetData(GroupId, groupId);
	}

	public static SearchV2Response<SearchResultItemDto>? InitDataNewf(
		SemanticQueryTree queryTree, SearchV2Response<SearchResultItemDto>? response, long timeout, bool isCompleted)
	{
		// A null response returns null before the query tree is read.
		if (response == null)
		{
			return null;
		}

		// Keyword texts that are empty or whitespace are left out of the stored array.
		SetItem(response, QueryKeywords, queryTree.Query.GetKeywords().Select(p => p.Text).Where(p => !string.IsNullOrWhiteSpace(p)).ToArray());
		SetItem(response, ElapsedMilliseconds, timeout);
		SetItem(response, IsAllCompleted, isCompleted);
		SetItem(response, IsFromCached, false);
		SetItem(response, "paginationState", GetPageState(response));
		// The group id entry is always null on this path.
		SetItem(response, GroupId, null);
		return response;
	}

	/// <summary>
	/// Adds an entry only when the key is absent, so a value already there wins. For example, a
	/// second IsFromCached write leaves the first one in place.
	/// </summary>
	private static void SetItem(SearchV2Response<SearchResultItemDto> response, object key, object? value)
	{
		// Creates the dictionary on first use, so a response without custom items still works.
		response.CustomItems ??= new Dictionary<object, object>();
		if (!response.CustomItems.ContainsKey(key))
		{
			response.CustomItems[key] = value!;
		}
	}

	/// <summary>
	/// The tree state holds the next offset, SkipCount plus the number of returned items. For
	/// example, skip 10 with 10 items gives 20.
	/// </summary>
	private static PageState GetPageState(SearchV2Response<SearchResultItemDto> response)
	{
		return new PageState
		{
			Pagination = response.Pagination,
			States = new Dictionary<string, PageTreeState> { [StateKey] = new PageTreeState(response.Pagination.SkipCount + response.Items.Count) }
		};
	}
}
