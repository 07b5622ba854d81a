using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio.Data.NHibernate;

internal static partial class NHibernateEntityDataSessionExtensions
{
    /// <summary>
    /// Unlike ToArrayAsync, sources from other query providers are rejected rather than run
    /// synchronously.
    /// </summary>
    public static async Task<IEnumerable<T>> AsEnumerableAsync<T>(
        this IQueryable<T> source,
        CancellationToken cancellationToken = default)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        var provider = source.Provider as INhQueryProvider;
        if (provider == null)
            throw new NotSupportedException("Source Provider must be a INhQueryProvider");

        return await provider.ExecuteAsync<IEnumerable<T>>(source.Expression, cancellationToken).ConfigureAwait(false);
    }

    // These are working overloads to provide the correct ToArrayAsync for
    // NHibernate.

    /// <summary>
    /// Asynchronously creates an array from an IQueryable`1.
    /// </summary>
    /// <typeparam name="T"> The type of the elements of source.</typeparam>
    /// <returns> A Task`1 whose result contains an array containing the elements in source.</returns>
    /// <param name="source"> An IQueryable`1 to create an array from.</param>
    /// <exception cref="System.ArgumentNullException">source is null.</exception>
    public static Task<T[]> ToArrayAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken = default)
    {
        if (source == null)
            throw new ArgumentNullException("queryable");

        var provider = source.Provider as INhQueryProvider;

        // Checked before any query runs; returns a cancelled task instead of throwing.
        if (cancellationToken.IsCancellationRequested)
            return Task.FromCanceled<T[]>(cancellationToken);

        // Sources from other query providers fall back to a synchronous ToArray wrapped in a
        // completed task, so plain collections also work.
        if (provider == null)
            return Task.FromResult(source.ToArray());

        // This wrapper is not async, so a null source throws at the call site rather than inside
        // the returned task.
        return ToArrayAsync(source, cancellationToken, provider);
    }

    private static async Task<T[]> ToArrayAsync<T>(IQueryable<T> source, CancellationToken cancellationToken, INhQueryProvider provider)
    {
        IEnumerable<T> result;

        if (provider is DefaultQueryProvider defaultProvider)
        {
            result = await defaultProvider.ExecuteListAsync<T>(source.Expression, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            result = await provider.ExecuteAsync<IEnumerable<T>>(source.Expression, cancellationToken).ConfigureAwait(false);
        }

        // Avoids a second copy when the provider already returned an array.
        if (result is T[] arrayResult)
        {
            return arrayResult;
        }

        return result.ToArray();
    }
}
