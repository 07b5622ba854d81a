/*
 * Runs a "more like this" search over private files. Clauses can come from a file's extracted
 * content, its name without extension, and its recognition tags, and each source that contributes
 * sets a flag in the search type. The clauses are combined as alternatives into one keyword query.
 * The source file itself is dropped from the results, which are returned together with the tokens
 * that were produced for each field.
 */
using System.ComponentModel.DataAnnotations;
using Collections.Pooled;
using Microsoft.AspNetCore.Mvc;
using Study.Backend.App.Services.Similar;
using Study.Backend.Common.Parameters;
using Priravio.Collections.Pagination;
using Priravio.Data.NHibernate.Extensions;
using Priravio.Diagnostics;
using VeltaZa.Backend.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.AI.Semantic.Tagging;
using VeltaZa.Backend.App.Services;
using VeltaZa.Backend.Application.Ref;
using VeltaZa.Backend.Common;
using VeltaZa.Backend.Common.Parameters;
using VeltaZa.Backend.Extensions.FileSystem.Attributes;
using VeltaZa.Backend.FileSystem.Semantic;
using VeltaZa.Core.Provider;
using VeltaZa.Core.Provider.Keyword;
using VeltaZa.Core.Utils;
using VeltaZa.Backend.Search.Contracts;

namespace Study.Backend.App.Controller;

[ApiController]
[Route("api/Search/[action]")]
internal partial class SearchController : ApiControllerBase
{
    /// <summary>
    /// Turns the request into a search expression and passes it to SearchV2Async.
    /// </summary>
    public async Task<IPaginatedResult<SearchResultModel>> Search(SearchDto dto)
    {
        return await SearchV2Async(dto.ToSearchExpr());
    }

    [HttpPost]
    public async Task<SearchTopicResultDto> MoreSimilarPrivate(MoreSimilarDto dto)
    {
        var analyzer = _textAnalyzer.CreateAnalyzer();
        var fileId = dto.FileId;

        // A content search needs either a FileId or non-empty FieldTexts.Content to read from.
        Assertion.AssertIf(dto.SearchType.HasContent(), dto.FileId != null || dto.FieldTexts is { Content: { Length: > 0 } });

        var fieldWord = new Dictionary<string, string[]>();
        var should = new List<SearchExpr>();
        var type = dto.SearchType;

        if (dto.SearchType.HasContent())
        {
            var content = await GetFileContentAsync(dto, fileId);
            if (content != null)
            {
                var analyzerObj = BuildMatchText(analyzer, content);
                should.Add(analyzerObj);
                fieldWord["Content"] = analyzerObj.GetTokens().Select(x => x.Text).ToArray();
            }
            else
            {
                // When extraction yields nothing, the request fails only if Content is the sole
                // requested type. Otherwise the Content flag is cleared and the other sources are
                // still used, so Content|Text becomes Text.
                if (dto.SearchType == SearchType.Content)
                {
                    throw new ValidationException("无法从抽取文件内容");
                }

                type &= ~SearchType.Content;
            }
        }

        if (dto.FieldTexts.Name is { Length: > 0 } name)
        {
            // Strips the extension and writes the result back into the request, so "report.pdf" is
            // matched as "report".
            var title = dto.FieldTexts.Name = Path.GetFileNameWithoutExtension(name);
            type |= SearchType.Text;

            var analyzerObj = BuildMatchText(analyzer, title);
            should.Add(analyzerObj);
            fieldWord["Name"] = analyzerObj.GetTokens().Select(x => x.Text).ToArray();
        }

        if (dto.FieldTexts.RecognitionTags is { Length: > 0 } tags)
        {
            type |= SearchType.RecognitionTags;
            foreach (var t in tags)
            {
                // Each tag becomes an exact phrase match on the RecognitionTags field, wrapped so
                // that it adds a constant score.
                should.Add(new ConstantScoreExpr(new SearchFieldExpr(t.Tag, ["RecognitionTags"], DoOperator.Exact, PatternSearchType.MatchPhrase, false, false, false)));
            }

            fieldWord["RecognitionTags"] = tags.Select(x => x.Tag).ToArray();
        }

        var filter = new SearchFilterExpr(should.ToArray(), null);
        // TagsOnly is also true when there are no clauses at all, because All on an empty list
        // returns true.
        var expr = new SearchContentExpr(
            _searchQueryBuilder.Build(filter, new PaginationModel(0, 50, 1000), SortType.Relevance, null, null, SearchScope.Private, SearchType.Keyword),
            new SearchContentOptions
            {
                Highlight = false,
                Aggregate = false,
                HasTags = EnumHelper.HasFlag(type, SearchType.RecognitionTags),
                TagsOnly = should.All(x => x is ConstantScoreExpr),
            });

        var items = await SearchContentAsync(new SearchClientContext(name: null, fuzzy: true), expr);

        // Removes the queried file from its own results and lowers the total by one so the count
        // stays consistent.
        if (items is { Items: { Count: > 0 } } && dto.FileId != null)
        {
            var self = items.Items.FirstOrDefault(x => x.FileId == fileId);
            if (self != null)
            {
                items.Items.Remove(self);
                items.Pagination.Total--;
            }
        }

        // A null search result becomes an empty page.
        var paged = items ?? new PaginatedResult<SearchResultModel>(new PaginationModel());
        return new SearchTopicResultDto(paged) { FieldWords = fieldWord };
    }
}
