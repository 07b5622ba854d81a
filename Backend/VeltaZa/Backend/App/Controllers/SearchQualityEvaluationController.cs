using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Priravio.Ddd.Infrastructure.Aop;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.App.Controllers;

/// <summary>
/// API controller providing search quality evaluation operations.
/// </summary>
[Route("api/search-quality-evaluation")]
[ApiController]
public class SearchQualityEvaluationController : ControllerBase
{
    private readonly ISearchQualityEvaluationService _searchQualityEvaluationService;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchQualityEvaluationController"/> class.
    /// </summary>
    /// <param name="searchQualityEvaluationService">The search quality evaluation service.</param>
    public SearchQualityEvaluationController(ISearchQualityEvaluationService searchQualityEvaluationService)
    {
        _searchQualityEvaluationService = searchQualityEvaluationService;
    }

    /// <summary>
    /// Evaluates search quality using dataset uploaded as multipart form.
    /// </summary>
    /// <param name="input">The evaluation options.</param>
    /// <param name="file">The evaluation dataset CSV file.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The evaluation result.</returns>
    [MethodName("评估搜索质量")]
    [HttpPost("evaluate-with-form-file")]
    [RequestSizeLimit(32L * 1024L * 1024L)]
    public async Task<ApiActionResult<SearchQualityEvaluationResult>> EvaluateWithFormFileAsync(
        [FromForm(Name = "data")] EvaluateSearchQualityInput input,
        IFormFile? file,
        CancellationToken cancellationToken = default)
    {
        // A missing or zero-length upload fails before the service is called. The request body is
        // separately capped at 32 MiB (33,554,432 bytes) by the size limit attribute.
        if (file is null || file.Length == 0)
        {
            return ApiActionResult.Failed<SearchQualityEvaluationResult>(null, "无效的评估数据文件");
        }

        // await using keeps the upload stream open until EvaluateFromCsvAsync completes and
        // disposes it afterwards. The evaluation must stay awaited inside this scope, or it would
        // read a closed stream.
        await using var stream = file.OpenReadStream();
        var result = await _searchQualityEvaluationService.EvaluateFromCsvAsync(input, stream, cancellationToken).ConfigureAwait(false);
        return ApiActionResult.Success(result);
    }

    /// <summary>
    /// Lists method comparison combinations.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>All method combinations.</returns>
    [MethodName("获取搜索方法组合")]
    [HttpPost("methods")]
    public ApiActionResult<IReadOnlyList<SearchQualityMethodDescriptor>> GetMethods(CancellationToken cancellationToken = default)
    {
        // Discarding the token marks it as deliberately unused. GetMethods is synchronous and
        // takes no token.
        _ = cancellationToken;
        return ApiActionResult.Success(_searchQualityEvaluationService.GetMethods());
    }
}
