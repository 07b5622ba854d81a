/*
 * Gathers small helpers for a parallel worker and fuzzy-search pipeline: a worker handler whose
 * every hook does nothing, named boolean flags, a record of one parallel run, a Lucene token
 * stream, and two value structs. The token stream replays an already prepared list of terms
 * instead of tokenizing text. Each term is emitted with its text, the type "raw" and a serialized
 * payload. A stream built from a pooled list owns that list and releases it when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Collections.Pooled;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using VeltaZa.RefLibrary.Search;

namespace VeltaZa.RefLibrary.SmartQueryAPI.Impl;

/// <summary>
/// Stands in wherever a handler is required but no reaction is wanted: the sync hooks are empty and
/// the async hooks return an already completed task.
/// </summary>
internal class NullWorkerHandler : IWorkerHandler, IDisposable
{
    private readonly WorkerHandlerState _state = new WorkerHandlerState(0);

    public WorkerHandlerState State => _state;

    public void Dispose()
    {
    }

    public void OnStart()
    {
    }

    public void OnShutdown()
    {
    }

    public Task OnErrorAsync(Exception exception)
    {
        return Task.CompletedTask;
    }

    public Task OnStartAsync()
    {
        return Task.CompletedTask;
    }

    public void OnBatchCompleted()
    {
    }

    public Task OnShutdownAsync()
    {
        return Task.CompletedTask;
    }
}

/// <summary>
/// Named constants for passing true or false to handler-related parameters.
/// </summary>
internal class HandlerFlags
{
    public const bool Enabled = true;
    public const bool Disabled = false;
}

/// <summary>
/// Bundles everything belonging to one parallel run, so one object carries the coordinator,
/// request, workers, their tasks and the combined completion task.
/// </summary>
internal class ParallelExecution<TResult, THandler> where THandler : IWorkerHandler
{
    private readonly ParallelCoordinator<TResult, THandler> _coordinator;
    private readonly ParallelRequest<TResult> _request;
    private readonly Task<TResult[]> _completion;
    private readonly Task<TResult>[] _tasks;
    private readonly ParallelWorker<TResult, THandler>[] _workers;

    /// <summary>
    /// A public field rather than a property, unlike the rest, so callers can change it in place or
    /// pass it by ref, for example to Interlocked.
    /// </summary>
    public int Remaining;

    public ParallelExecution(
        ParallelCoordinator<TResult, THandler> coordinator,
        ParallelRequest<TResult> request,
        Task<TResult[]> completion,
        ParallelWorker<TResult, THandler>[] workers,
        Task<TResult>[] tasks,
        int remaining)
    {
        _coordinator = coordinator;
        _request = request;
        _completion = completion;
        _workers = workers;
        _tasks = tasks;
        Remaining = remaining;
    }

    public ParallelCoordinator<TResult, THandler> Coordinator => _coordinator;

    public ParallelRequest<TResult> Request => _request;

    public Task<TResult[]> Completion => _completion;

    /// <summary>
    /// Not stored separately; it is read through the request each time.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource => Request.CancellationTokenSource;

    public Task<TResult>[] Tasks => _tasks;

    public ParallelWorker<TResult, THandler>[] Workers => _workers;
}

/// <summary>
/// Each call to IncrementToken emits the next XTerm from the list.
/// </summary>
internal class SmartFuzzyTokenStream : TokenStream
{
    /// <summary>
    /// Set only by Dispose, so IncrementToken throws after disposal until Reset is called again.
    /// </summary>
    private const int NOT_RESET = -1;

    /// <summary>
    /// Non-null only when built through Create; it is the list this stream must dispose.
    /// </summary>
    private PooledList<XTerm> _tokens;

    private IList<XTerm> _terms;
    private readonly Lucene.Net.Analysis.TokenAttributes.ICharTermAttribute _termAtt;
    private readonly Lucene.Net.Analysis.TokenAttributes.IOffsetAttribute _offsetatt;
    private readonly Lucene.Net.Analysis.TokenAttributes.ITypeAttribute _typeAtt;
    private readonly Lucene.Net.Analysis.TokenAttributes.IPayloadAttribute _payloadAtt;

    //[_readpos]用于迭代器访问时的指向.
    private int _readpos;

    //Offset positon.
    private int _position;
    private XTerm _token;

    /// <summary>
    /// Wraps the list without owning it, so Dispose leaves a list passed here untouched.
    /// </summary>
    public SmartFuzzyTokenStream(IList<XTerm> terms)

    {
        //如果不使用AddAttribute则默认返回的属性实例中是没有值的，而且如果是 readonly则无法赋值，所以没有办法将数据传递到其中。
        this._terms = terms;
        _termAtt = AddAttribute<ICharTermAttribute>();

        _offsetatt = AddAttribute<IOffsetAttribute>();
        _typeAtt = AddAttribute<ITypeAttribute>();
        _payloadAtt = AddAttribute<IPayloadAttribute>();
    }

    private SmartFuzzyTokenStream(PooledList<XTerm> tokens) : this((IList<XTerm>)tokens)
    {
        _tokens = tokens;
    }

    /// <summary>
    /// Ownership of the pooled list moves to the stream, so the caller should not dispose it
    /// afterwards.
    /// </summary>
    public static SmartFuzzyTokenStream Create(PooledList<XTerm> enumerable)
    {
        return new SmartFuzzyTokenStream(enumerable);
    }

    public override sealed bool IncrementToken()
    {
        switch (_readpos)
        {
            case NOT_RESET:
                throw new System.InvalidOperationException("Token state invalid.");
        }

        // Returning false at the end of the list is how Lucene consumers stop iterating.
        if (_readpos == _terms.Count)
        {
            return false;
        }

        XTerm term = _terms[_readpos];
        _typeAtt.Type = "raw";
        _termAtt.SetEmpty();
        _termAtt.Append(term.Term);
        byte[] payloadData = PayloadSerializer.Serialize(term.Payload);
        _payloadAtt.Payload = new(payloadData);
        // The end offset is cumulative and the start is always 0: for the terms "ab" then "cde"
        // the offsets are (0,2) and then (0,5).
        _position = _position + term.Term.Length;
        _offsetatt.SetOffset(0, _position);
        ++_readpos;
        this._token = term;
        return true;
    }

    public override void Reset()
    {
        this._token = null;
        this._readpos = 0;
        this._position = 0;
        base.Reset();
    }

    protected override void Dispose(bool disposing)
    {
        this._readpos = NOT_RESET;

        // Nulling the field after disposing it means a second Dispose call does not release the
        // list twice.
        if (_tokens != null)
        {
            _tokens.Dispose();
            _tokens = null;
        }

        base.Dispose(disposing);
    }
}

/// <summary>
///     词语及其权重
/// </summary>
internal struct TermAndWeight
{
    /// <summary>
    ///     词语
    /// </summary>
    public FuzzyTerm Term;

    /// <summary>
    ///     词语权重
    /// </summary>
    public float Weight;

    /// <summary>
    /// The parameters share the field names, so this. is needed to assign the fields.
    /// </summary>
    public TermAndWeight(FuzzyTerm Term, float Weight)
    {
        this.Term = Term;
        this.Weight = Weight;
    }

    public FuzzyTerm GetTerm()
    {
        return Term;
    }
}

/// <summary>
/// The debugger shows Tag and Ratio inline, which helps when inspecting arrays of tokens.
/// </summary>
[DebuggerDisplay("Tag={Tag}, Ratio={Ratio}")]
internal struct FuzzyToken : IFuzzyToken
{
    public FuzzyToken(string Tag, float Ratio)
    {
        this.Tag = Tag;
        this.Ratio = Ratio;
    }

    /// <summary>
    /// Getter-only, so Tag and Ratio can only be set by the constructor.
    /// </summary>
    public string Tag { get; }

    public float Ratio { get; }
}
