using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The search quality evaluation: runs the queries of a labelled data set (CSV: a query and the files it should find) with
/// each search method over the local index and measures how well each finds the expected files.
/// </summary>
public interface ISearchQualityEvaluationService
{
    Task<SearchQualityEvaluationResult> EvaluateFromCsvAsync(EvaluateSearchQualityInput input, Stream csv, CancellationToken cancellationToken = default);

    IReadOnlyList<SearchQualityMethodDescriptor> GetMethods();
}
