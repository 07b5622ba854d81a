/*
 * Contracts for projecting an input to an output, either from the input alone or with extra props,
 * also over streams.
 */
using System;

namespace Priravio.Redux;

internal interface ISelector<in TInput, out TOutput> : ISelectorBase<TInput, TOutput>
{
	TOutput Select( TInput input );
}

internal interface IPropsSelector<in TInput, in TProps, out TOutput> : ISelectorBase<TInput, TOutput>
{
	TOutput Select( TInput input, TProps props );

	IObservable<TOutput> Select( IObservable<TInput> inputs, TProps props );
}
