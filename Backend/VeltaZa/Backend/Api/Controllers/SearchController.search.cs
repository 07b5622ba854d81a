/*
 * Checks subscription access for search and starts default keyword searches. SearchAsync waits for
 * EnsureReadyAsync, then builds a keyword-scoped argument with fixed paging and passes it to
 * SearchV2Async. CheckSubscriptionAsync blocks content and semantic scopes when the caller is not
 * exempt and has a missing or expired subscription. The option classes carry field names, a
 * document id and pagination.
 */
using Priravio.AspNetCore.Mvc.Conventions;
using Priravio.Core.Paging;
using VeltaZa.Backend.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.Search.Contracts.Entities;
using VeltaZa.Core.Contributors;
using VeltaZa.Core.Exceptions;
using VeltaZa.Core.Extensions;

namespace VeltaZa.Backend.Api.Controllers;

internal partial class SearchController
{
	/// <summary>
	/// Throws only when three things are true: the policy does not exempt the caller, the
	/// subscription is missing or expired, and the scope asks for content or semantic search.
	/// </summary>
	private async Task CheckSubscriptionAsync(SearchArgument input)
	{
		if (_subscriptionPolicy.IsExempt())
		{
			return;
		}

		var subscription = PermissionService.GetCurrent().CurrentSubscription;
		// A null subscription counts as expired, and IsExpiredAsync is not called for it.
		var expired = subscription == null || await SubscriptionExtensions.IsExpiredAsync(subscription);
		if (!expired)
		{
			return;
		}

		var scope = input.GetScope();
		// A keyword-only scope passes even when the subscription has expired.
		if (scope.HasFlag(SearchScope.Content) || scope.HasFlag(SearchScope.Semantic))
		{
			throw new InvalidOperationException(L("此订阅已到期，内容搜索功不可用")).WithTag("End");
		}
	}

	/// <summary>
	/// 搜索方法初始化数据
	/// </summary>
	/// <param name="groupid"></param>
	/// <param name="input"></param>
	/// <returns></returns>
	public async Task<SearchV2Response<SearchResultItemDto>> SearchAsync(string? groupid,
		SearchArgumentInput input)
	{
		await EnsureReadyAsync();

		// A null groupid becomes "!warmup". The page settings are fixed and do not come from the
		// input.
		var seq = await this.SearchV2Async(SearchArgumentFactory.Create(SearchScope.Keyword,
			groupid ?? "!warmup", input, new PageSettings(0, 10, 1000)));
		return seq;
	}
}

internal class SearchQueryOptions
{
	public string[] FieldNames { get; set; }

	public int? LexicalDocumentId { get; set; }

	[Obsolete]
	public int? DocumentId
	{
		// DocumentId reads and writes LexicalDocumentId, so both names share one value.
		get => LexicalDocumentId;
		set => LexicalDocumentId = value;
	}

	public PageSettings Pagination { get; set; }
}

internal class SearchResultOptions
{
}
