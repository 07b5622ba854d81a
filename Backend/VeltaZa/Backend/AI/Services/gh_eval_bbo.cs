/*
 * Turns text into vectors through a vectorizer that is built lazily, once, from the injected model
 * and options, and checks an optional cache first. The public entry points wrap strings, fragments
 * or other sources into gh_eval_bbp items and pass them through eval_c into VectorizeCachedAsync.
 * That method splits the items into cache hits and misses, sends the misses to the vectorizer,
 * yields results in input order and stores fresh vectors in the cache. The split flag decides
 * whether the cache takes part.
 */
using Collections.Pooled;
using Microsoft.Extensions.Logging;
using Priravio.Text.Split;
using VeltaZa.Backend.AI.Text;

namespace VeltaZa.Backend.AI.Services;

/// <summary>
/// Class that represents the semantic text vectorization methods of the application.
/// </summary>
/// <seealso cref="VeltaZa.Backend.AI.Services.gh_eval_aaq" />
internal class gh_eval_bbo : IDisposable, gh_eval_aaq
{
	private gh_eval_a8i _model;

	private readonly gh_eval_bbq _options;

	private ILogger<gh_eval_bbo> _logger;

	private const bool Flag = true;

	/// <summary>
	/// Holds the exception from a failed vectorizer construction, so later calls to c() rethrow it
	/// instead of building again.
	/// </summary>
	private Exception? _initializationError;

	/// <summary>
	/// Stays null until c() first builds it; Dispose skips it while null.
	/// </summary>
	private gh_eval_a7t? _vectorizer;

	private gh_eval_bbd? _cache;

	public const bool eval_i = false;

	private int? _value;

	private int _counter;

	private readonly Lock _lock = new Lock();

	/// <summary>
	/// Only stores the dependencies; the vectorizer is not built until c() runs.
	/// </summary>
	public gh_eval_bbo( gh_eval_a8i model, gh_eval_bbq options, ILogger<gh_eval_bbo> logger, gh_eval_bbd? cache )
	{
		_model = model;
		_options = options;
		_logger = logger;
		_cache = cache;
	}

	/// <summary>
	/// Registra a pedido de vetorização de dado texto.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns>
	/// The text vectorization result's.
	/// </returns>
	/// <exception cref="System.ArgumentNullException">text</exception>
	public Task<gh_eval_a7x> eval_b( string text, bool split = true )
	{
		// Runs before the null check, so a construction failure is thrown ahead of an
		// ArgumentNullException.
		c();

		if ( text == null )
			throw new ArgumentNullException( nameof(text) );

		return eval_b( new gh_eval_bbp( text ), split );
	}

	private static gh_eval_a7x CreateResult( string text, float[] vector )
	{
		return new gh_eval_a7x( text, vector );
	}

	public async Task<gh_eval_a7x> eval_b( gh_eval_bbp instance, bool split = true )
	{
		// With split set and a cache present, a cached vector returns at once, before the
		// empty-text check and without using the vectorizer.
		if ( split && _cache is not null )
		{
			gh_eval_bbb.cy? cached = _cache.a( gh_eval_bbp.eval_b( instance ) );
			if ( cached is not null )
				return CreateResult( gh_eval_bbp.eval_b( instance ), cached.eval_b() );
		}

		StringFragment fragment = instance.a;
		// When this check on the fragment text holds, an empty vector is returned, and nothing is
		// vectorized or cached.
		if ( gh_eval_am4.eval_b( fragment.Text.AsSpan() ) )
			return new gh_eval_a7x( gh_eval_bbp.eval_b( instance ), Array.Empty<float>() );

		// Sends the item through the batched path as a one-element array and gathers the results;
		// First() relies on one result per input item.
		List<gh_eval_a7x> results = await gh_eval_abm.eval_a(
			eval_c( new gh_eval_bbp[] { new gh_eval_bbp( gh_eval_bbp.eval_a( instance ) ) }, split )
		);
		return results.First();
	}

	/// <summary>
	/// Double-checked lazy creation: the unlocked check serves the common case, and the check
	/// repeated under _lock stops two threads from both building a vectorizer. A failure is stored
	/// in _initializationError and rethrown, and later calls rethrow that stored exception.
	/// </summary>
	public gh_eval_a7t c()
	{
		if ( _vectorizer is not null )
			return _vectorizer;

		if ( _initializationError is not null )
			throw _initializationError;

		using ( _lock.EnterScope() )
		{
			if ( _vectorizer is not null )
				return _vectorizer;

			try
			{
				_vectorizer = new gh_eval_a7t(
					_model,
					_options,
					null
				);
			}
			catch ( Exception ex )
			{
				_initializationError = ex;
				throw;
			}

			return _vectorizer;
		}
	}

	/// <summary>
	/// Calling c() outside an iterator makes a construction failure throw at call time instead of
	/// at first enumeration.
	/// </summary>
	public IAsyncEnumerable<gh_eval_a7x> eval_b(
		IEnumerable<string> text,
		bool split = true
	)
	{
		c();

		return eval_c(
			text.Select( static x => new gh_eval_bbp( x ) ),
			split
		);
	}

	public IAsyncEnumerable<gh_eval_a7x>
		eval_b(
			IEnumerable<StringFragment> text,
			bool split = true
		)
	{
		c();

		return eval_c(
			text.Select( static x => new gh_eval_bbp( x ) ),
			split
		);
	}

	/// <summary>
	/// As an async iterator, this body, c() included, does not run until the caller starts
	/// enumerating.
	/// </summary>
	public async IAsyncEnumerable<gh_eval_a7x> eval_c(
		IEnumerable<gh_eval_bbp> text,
		bool split = true
	)
	{
		c();

		await foreach ( gh_eval_a7x item in VectorizeCachedAsync( text, split ? _cache : null ) )
			yield return item;
	}

	/// <summary>
	/// Does not call c() up front, so a construction failure appears only once enumeration begins.
	/// </summary>
	public IAsyncEnumerable<gh_eval_a7x> eval_b( gh_eval_ba9 here, bool split = true )
	{
		return eval_c(
			here.eval_a()
				.Select( static x => new gh_eval_bbp( x ) ),
			split
		);
	}

	/// <summary>
	/// Batches fragments shorter than 256 while their summed length stays at or under 256, flushing
	/// when the next one would exceed it. For lengths 100, 100, 100 the first two form one batch
	/// and the third starts the next. A fragment of 256 or more flushes the pending batch and is
	/// then vectorized alone, so output keeps input order.
	/// </summary>
	private async IAsyncEnumerable<gh_eval_a7x> VectorizeBatchedAsync(
		IEnumerable<gh_eval_bbp> text,
		bool split = true
	)
	{
		int batchLength = 0;
		int maxBatchLength = 256;
		List<gh_eval_bbp> batch = new List<gh_eval_bbp>( 50 );
		gh_eval_bbd? cache = split ? _cache : null;

		foreach ( gh_eval_bbp item in text )
		{
			StringFragment fragment = item.a;
			if ( fragment.Length < maxBatchLength )
			{
				batchLength += fragment.Length;
				if ( batchLength <= maxBatchLength )
				{
					batch.Add( item );
					continue;
				}

				await foreach ( gh_eval_a7x result in VectorizeCachedAsync( batch, cache ) )
					yield return result;

				batchLength = fragment.Length;
				batch.Clear();
				batch.Add( item );
				continue;
			}

			if ( batch.Count > 0 )
			{
				await foreach ( gh_eval_a7x result in VectorizeCachedAsync( batch, cache ) )
					yield return result;

				batchLength = 0;
				batch.Clear();
			}

			yield return await eval_b( item, true );
		}

		if ( batch.Count > 0 )
		{
			await foreach ( gh_eval_a7x result in VectorizeCachedAsync( batch, _cache ) )
				yield return result;
		}
	}

	/// <summary>
	/// Materializes the input into a gh_eval_bbp array before delegating.
	/// </summary>
	private IAsyncEnumerable<gh_eval_a7x> VectorizeCachedAsync(
		IEnumerable<string> text,
		gh_eval_bbb? cache = null
	)
	{
		return VectorizeCachedAsync( text.Select( static x => new gh_eval_bbp( x ) ).ToArray(), cache );
	}

	private IAsyncEnumerable<gh_eval_a7x> VectorizeCachedAsync(
		IEnumerable<StringFragment> text, gh_eval_bbb? cache = null
	)
	{
		return VectorizeCachedAsync(
			text.Select( static x => new gh_eval_bbp( x ) ).ToArray(),
			cache
		);
	}

	/// <summary>
	/// Takes one of three routes: all hits yield cached vectors directly, a mix vectorizes only the
	/// misses and merges, and no hits vectorizes every item.
	/// </summary>
	private async IAsyncEnumerable<gh_eval_a7x> VectorizeCachedAsync(
		IEnumerable<gh_eval_bbp> text,
		gh_eval_bbb? cache = null
	)
	{
		gh_eval_a7t vectorizer = c();
		using PooledList<gh_eval_bbp> items = text.ToPooledList();
		using PooledList<gh_eval_bba>? hits = cache is null ? null : LookupCached( cache, items );

		if ( hits is not null && hits.Count > 0 )
		{
			// LookupCached adds at most one hit per index, in ascending order, so a full count
			// means hits[i] belongs to items[i].
			if ( hits.Count >= items.Count )
			{
				for ( int i = 0; i < items.Count; i++ )
					yield return new gh_eval_a7x( gh_eval_bbp.eval_b( items[ i ] ), hits[ i ].c.eval_b() );

				yield break;
			}

			using PooledList<gh_eval_bbp> misses = new PooledList<gh_eval_bbp>( items.Count - hits.Count );
			// Walks the items and the ascending hit indices together; an item is a miss when the
			// hits are used up or the next hit lies further on.
			for ( int itemIndex = 0, hitIndex = 0; itemIndex < items.Count; itemIndex++ )
			{
				if ( hitIndex >= hits.Count || itemIndex < hits[ hitIndex ].a )
					misses.Add( items[ itemIndex ] );
				else
					hitIndex++;
			}

			using PooledList<gh_eval_a7x> vectors = vectorizer.eval_b( misses );
			// Merges in input order, assuming one vector per miss in the order given. Example: A,
			// B, C with only B cached gives misses A, C and yields vA, cached B, vC.
			for ( int itemIndex = 0, hitIndex = 0, vectorIndex = 0; itemIndex < items.Count; itemIndex++ )
			{
				if ( hitIndex < hits.Count && itemIndex == hits[ hitIndex ].a )
				{
					yield return new gh_eval_a7x( gh_eval_bbp.eval_b( items[ itemIndex ] ), hits[ hitIndex ].c.eval_b() );
					hitIndex++;
				}
				else
				{
					yield return vectors[ vectorIndex ];
					// The store runs after the yield, so it happens only when the caller asks for
					// the next element.
					cache?.eval_a( gh_eval_bbp.eval_b( items[ itemIndex ] ), vectors[ vectorIndex ] );
					vectorIndex++;
				}
			}

			yield break;
		}

		using PooledList<gh_eval_a7x> allVectors = vectorizer.eval_b( items );
		for ( int i = 0; i < items.Count; i++ )
		{
			yield return allVectors[ i ];
			cache?.eval_a( gh_eval_bbp.eval_b( items[ i ] ), allVectors[ i ] );
		}
	}

	/// <summary>
	/// Returns null instead of an empty list when nothing is cached; the list is allocated at the
	/// first hit.
	/// </summary>
	private static PooledList<gh_eval_bba>? LookupCached( gh_eval_bbb cache, PooledList<gh_eval_bbp> items )
	{
		PooledList<gh_eval_bba>? hits = null;
		for ( int index = 0; index < items.Count; index++ )
		{
			StringFragment fragment = items[ index ].a;
			gh_eval_bbb.cy? cached = cache.a( ( string ) fragment );
			if ( cached is null )
				continue;

			hits ??= new PooledList<gh_eval_bba>( items.Count );
			hits.Add( new gh_eval_bba( index, items[ index ], cached ) );
		}

		return hits;
	}

	/// <summary>
	/// The misses list starts only when a hit is found, backfilled with the earlier items; with no
	/// hits both results are null. Example: X, Y, Z with only Y cached gives hits [Y at 1] and
	/// misses [X, Z].
	/// </summary>
	private static (PooledList<gh_eval_bba>? Hits, PooledList<gh_eval_bbp>? Misses) Partition(
		gh_eval_bbb? cache,
		PooledList<gh_eval_bbp> items
	)
	{
		PooledList<gh_eval_bbp>? misses = null;
		PooledList<gh_eval_bba>? hits = null;

		for ( int index = 0; index < items.Count; index++ )
		{
			StringFragment fragment = items[ index ].a;
			gh_eval_bbb.cy? cached = cache is null ? null : cache.a( ( string ) fragment );

			if ( cached is null )
			{
				if ( hits is null )
					continue;

				misses ??= new PooledList<gh_eval_bbp>( items.Count );
				misses.Add( items[ index ] );
				continue;
			}

			if ( hits is null )
			{
				hits = new PooledList<gh_eval_bba>( items.Count );
				if ( index > 0 )
				{
					misses = new PooledList<gh_eval_bbp>( items.Count );
					for ( int i = 0; i < index; i++ )
						misses.Add( items[ i ] );
				}
			}

			hits.Add( new gh_eval_bba( index, items[ index ], cached ) );
		}

		return (hits, misses);
	}

	/// <summary>
	/// Returns the value last set through eval_b(int?), or null before any set.
	/// </summary>
	public int? eval_b()
	{
		return _value;
	}

	public void eval_b( int? value )
	{
		_value = value;
	}

	public void Dispose()
	{
		// Disposes the vectorizer only if c() has created it.
		_vectorizer?.Dispose();
	}
}
