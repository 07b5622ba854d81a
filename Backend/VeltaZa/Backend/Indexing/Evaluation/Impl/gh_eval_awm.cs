/*
 * Evaluates indexed search hits by handing them to an index reader manager, and for labeled hits,
 * pairs each result back with its input. The labeled overload pulls out the hits and evaluates
 * them in one batch through the generic overload. It then indexes the results by evaluation key
 * and walks the original list, so the output keeps input order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Indexing.Evaluation.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Dto;
using VeltaZa.Core.Extensions;
using VeltaZa.Core.Utilities;


namespace VeltaZa.Backend.Indexing.Evaluation.Impl;

internal class IndexEvaluator
{

    private readonly IndexReaderManager _readerManager;
    
    public IndexEvaluator(IndexReaderManager readerManager)
    {
        _readerManager = readerManager;
    }
    
    
        
    public async Task<List<EvaluationResultDto>> EvaluateAsync<T>( IList<AvgHitLabeled<T>> limited)
        where T : AvgHit
    {
        if (limited == null) throw new ArgumentNullException(nameof(limited));

        var hits = limited.Select(x=> x.Hit).ToArray();

        var results = await EvaluateAsync(hits);
        // ToDictionary throws if two results share a key, so each evaluated hit needs a distinct
        // EvaluationKeys value.
        var hitsDict = results?.ToDictionary(x => EvaluationKeys.Get(x));
      
        return limited
            .Select(x=> new { x, record = x.Hit })
            .Select(bundle => new { bundle, sr = hitsDict?.GetValueOrDefault(EvaluationKeys.Get(bundle.record)) })
            .Select(fzz => new EvaluationResultDto(fzz.bundle.x.Entity ?? fzz.bundle.record, fzz.sr.Value, fzz.sr.Details, null))
            .ToList();
    }
    
    
    public async Task<IList<TtsEvaluationResultDto>> EvaluateAsync<T>(IEnumerable<T> limited)
        where T : AvgHit
    {
        return await _readerManager.EvaluateAsync(limited);
    }
    
    public Task<IList<TtsEvaluationResultDto>> EvaluateAsync(IEnumerable<string> limited)
    {
        return _readerManager.EvaluateAsync(limited);
    }
}
